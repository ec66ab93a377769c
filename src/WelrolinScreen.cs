/*
 * Drives a sign-in screen that GarageGUI's unlock button opens by method name for the car at index
 * 11. A successful session marks that car owned, saves and refreshes the garage lock state.
 */
using UnityEngine;

public class WelrolinScreen : MonoBehaviour {

    public GarageGUI garage;
    public UIButton acceptBtn;
    public UIButton declineBtn;
    public GameObject screen;
    /// <summary>
    /// Blocks repeat Accept presses; only the session callbacks clear it.
    /// </summary>
    private bool isProcessing;
       
    void Start()
    {
        this.acceptBtn.scriptWithMethodToInvoke = this;
        this.acceptBtn.methodToInvoke = "Accept";

        this.declineBtn.scriptWithMethodToInvoke = this;
        this.declineBtn.methodToInvoke = "Hide";
    }

    void Update()  {

    }
    
    private void OpenSessionSuccessful()
    {
        // Index 11 is the LIKE car in GarageGUI.GetCarType.
        garage.ownedParts[11].isCarOwned = true;
        garage.SaveOwnedData();
        garage.SetLockStatus();
        Hide();
        isProcessing = false;
    }

    private void OpenSessionFailed(string message)
    {
        Hide();
        isProcessing = false;
    }

    private void Show()
    {
        // The screen is shown by moving it into view and activating it; Hide moves it far away and
        // deactivates it.
        this.gameObject.transform.position = new Vector3(-42, 10, 5.6f);
        this.gameObject.active = true;     
    }

    private void Hide()
    {
        this.gameObject.transform.position = new Vector3(100, 100, 300);
        this.gameObject.active = false;       
    }
    
    private void Accept()
    {
        if (!isProcessing)
        {
            isProcessing = true;
            Hide();
        }        
    }
}
