/*
 * A button that switches between its pressed and released background children on pointer events. A
 * tap opens the Garage scene with stage select turned off.
 */
using UnityEngine;

public class ResultSugestion : MonoBehaviour 
{
    private GameObject botFundoPressed;
    private GameObject botFundoReleased;
    private IUIObject btnControl;

    void Start () 
    {
        // The child names differ in their endings, and the released look starts visible.
        this.botFundoPressed = transform.FindChild("BotFundoPressed").gameObject;
        this.botFundoReleased = transform.FindChild("BotFundoRelease").gameObject;

        this.botFundoPressed.active = false;
        this.botFundoReleased.active = true;

        this.btnControl = (IUIObject)this.GetComponent(typeof(IUIObject));
        this.btnControl.AddInputDelegate(this.OnBtnClick);
    }

    /// <summary>
    /// A press shows the pressed child, and release or moving off restores the released one. A tap
    /// keeps the pressed look while the Garage loads.
    /// </summary>
    private void OnBtnClick(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            GlobalVars.goToStageSelect = false;
            this.botFundoPressed.active = true;
            this.botFundoReleased.active = false;
            LoadScreen.LoadUsingLoadingScreen("Garage");
        }
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            this.botFundoPressed.active = true;
            this.botFundoReleased.active = false;
        }
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            this.botFundoPressed.active = false;
            this.botFundoReleased.active = true;
        }
    }

}
