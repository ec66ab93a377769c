/*
 * A popup with three text fields and a close button. Each text property finds its child SpriteText
 * by name on the first get or set and caches it, so the properties can be set before Start runs.
 * Releasing "Xbutton" calls MorreDiabo. That method destroys the popup, or loads SceneNameToLoad
 * through the loading screen when a scene name is set.
 */
using UnityEngine;

public class BossPopupGUI : MonoBehaviour
{
    SpriteText textlower;
    SpriteText textupper;
    SpriteText maintext;

    public string MainText
    {
        get
        {
            if ( maintext == null )
            {
                maintext = transform.FindChild( "MainText" ).gameObject.GetComponent<SpriteText>();
            }
            return maintext.Text;
        }

        set
        {
            if ( maintext == null )
            {
                maintext = transform.FindChild( "MainText" ).gameObject.GetComponent<SpriteText>();
            }
            maintext.Text = value;
        }
    }

    public string TextLower
    {
        get
        {
            if ( textlower == null )
            {
                textlower = transform.FindChild( "TextLower" ).gameObject.GetComponent<SpriteText>();
            }
            return textlower.Text;
        }
        set
        {
            if ( textlower == null )
            {
                textlower = transform.FindChild( "TextLower" ).gameObject.GetComponent<SpriteText>();
            }
            textlower.Text = value;
        }
    }

    public string TextUpper
    {
        get
        {
            if ( textupper == null )
            {
                textupper = transform.FindChild( "TextUpper" ).gameObject.GetComponent<SpriteText>();
            }
            return textupper.Text;
        }
        set
        {
            if ( textupper == null )
            {
                textupper = transform.FindChild( "TextUpper" ).gameObject.GetComponent<SpriteText>();
            }
            textupper.Text = value;
        }
    }

    // Use this for initialization
    void Start()
    {
        // The close button is found by child name and cast to IUIObject so the input delegate can
        // be attached.
        IUIObject closeButton = (IUIObject)transform.FindChild( "Xbutton" ).GetComponent( typeof( IUIObject ) );
        closeButton.AddInputDelegate( doClose );
    }

    // Update is called once per frame
    void Update()
    {

    }

    void doClose( ref POINTER_INFO ptr )
    {
        // Only a RELEASE event closes the popup; presses and other pointer events are ignored.
        if ( ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE )
        {
            MorreDiabo();
        }
    }

    /// <summary>
    /// Empty means the popup is simply removed; any other value is a scene name, and in that case
    /// the popup is not destroyed here.
    /// </summary>
    public string SceneNameToLoad = string.Empty;
    public void MorreDiabo()
    {
        if ( SceneNameToLoad == string.Empty )
        {
            Destroy( gameObject );
        }
        else
        {
            LoadScreen.LoadUsingLoadingScreen( SceneNameToLoad );
        }
    }
}
