/*
 * Runs the in-race pause menu. Creating it freezes game time and pauses every playing sound except
 * the one named BGM, which is only turned down, and it wires up the Resume, Exit and Restart
 * buttons and the input sliders. Resume, the Android back button, Exit and Restart all set the
 * time scale back to 1 and save preferences, but only Resume and the back button restart the
 * paused sounds. The accelerometer slider's handlers write the chosen input mode into the race
 * controller's PlayerInputConfig, and the offset slider is kept only on first- and
 * second-generation iPads.
 */
using System.Collections.Generic;
using UnityEngine;

public class PauseGUI : MonoBehaviour
{
    SinglePlayerRaceControl sprc;
    /// <summary>
    /// Holds the sources this menu paused, so resuming restarts exactly those; BGM is kept apart
    /// because it is never paused.
    /// </summary>
    List<AudioSource> audios;
    AudioSource bgm;

    public AudioClip selectSound;
    public AudioClip backSound;
    public AudioClip clickSound;

    UISlider offsetSlider;
    UISlider accelerometerSlider;

    void Start()
    {
		sprc = SinglePlayerRaceControl.instance;
        // Multi-touch stays off while paused and is turned back on when leaving through Resume or
        // the back button.
        Input.multiTouchEnabled = false;

        Time.timeScale = 0f;
        bgm = null;
        AudioSource[] sources = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
        audios = new List<AudioSource>();
        foreach (AudioSource s in sources)
        {
            // Only sources audible right now are touched, so sounds that were already stopped are
            // not started on resume.
            if (s != null && s.enabled && s.isPlaying)
            {
                if (s.name == "BGM")
                {
                    bgm = s;
                    bgm.volume = 0.25f; // lower BGM volume while paused
                }
                else
                {
                    audios.Add(s);
                    s.Pause();
                }
            }
        }		
		
		// config buttons
		IUIObject resume = (IUIObject)transform.FindChild("Resume").GetComponent(typeof(IUIObject));
		resume.AddInputDelegate( OnResumeBtnClick );
        
	    IUIObject quit   = (IUIObject)transform.FindChild("Exit"  ).GetComponent(typeof(IUIObject));
		quit.AddInputDelegate( OnExitBtnClick );
		
		IUIObject restart = (IUIObject)transform.FindChild("Restart").GetComponent(typeof(IUIObject));
		restart.AddInputDelegate( OnRestartBtnClick );

        accelerometerSlider = transform.FindChild("AccelerometerPanel").FindChild("AccelerometerSlider").GetComponent<UISlider>();
        accelerometerSlider.AddInputDelegate(OnAccelerometerReleased);
        accelerometerSlider.SetValueChangedDelegate(OnAccelerometerChanged);
        // The stored InputConfig is 1-based and the slider is 0-based, so a stored 2 puts the
        // slider at 1, and with no stored key the slider starts at 0.
        accelerometerSlider.Value = ValteRixPlayerPrefs.GetInt("InputConfig", 1) - 1;
        accelerometerSlider.defaultValue = accelerometerSlider.Value;

        // Only these iPad generations keep the offset slider. On any other device its panel is
        // destroyed and the whole menu moves down one world unit.
        if (iPhoneSettings.generation == iPhoneGeneration.iPad1Gen
            || iPhoneSettings.generation == iPhoneGeneration.iPad2Gen) 
        {
            offsetSlider = transform.FindChild("OffsetPanel").FindChild("OffsetSlider").GetComponent<UISlider>();
            offsetSlider.Value = ValteRixPlayerPrefs.GetFloat("InputOffset", 1);
            offsetSlider.defaultValue = offsetSlider.Value;
        }
        else
        {
            Destroy(transform.FindChild("OffsetPanel").gameObject);
            transform.position -= new Vector3(0f, 1f, 0f);
        }
    }

    void Update()
    {
        // The Android back button resumes in the same way as a tap on Resume.
        if (AndroidHardButtons.Back == AndroidHardButtons.ButtonState.JustPressed)
        {
            Input.multiTouchEnabled = true;
            Time.timeScale = 1f; // unpause
            foreach (AudioSource src in audios)
            {
                if (src == null)
                    continue;
                src.Play();
            }
            if (bgm != null)
            {
                bgm.volume = 1f; // raise BGM volume to normal
                if (!bgm.isPlaying)
                    bgm.Play();
            }
            // Destroy takes effect at the end of the frame, so the save below still runs.
            Destroy(gameObject);

            ValteRixPlayerPrefs.Save();
        }
    }
	
	void Awake ()
	{
	    Time.timeScale = 0f;
	}
	
	/// <summary>
	/// Exit sets time running and goes to the Garage scene, but it does not restart the sounds this
	/// menu paused.
	/// </summary>
	void OnExitBtnClick (ref POINTER_INFO ptr)
	{
		if ( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			Time.timeScale = 1f; // unpause		
			Destroy (gameObject);

		    GlobalVars.goToStageSelect = false;
            AudioSource.PlayClipAtPoint(selectSound, Vector3.zero, 0.25f);
            ValteRixPlayerPrefs.Save();

		    LoadScreen.LoadUsingLoadingScreen("Garage");

        }
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            // Rotating the BotFundo background 180 degrees about z gives the pressed look, and the
            // identity rotation below restores it when the finger lifts or slides off.
            transform.FindChild("Exit").FindChild("BotFundo")
            .transform.rotation = new Quaternion(0, 0, 1, 0);
        }
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE||ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF
            || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            transform.FindChild("Exit").FindChild("BotFundo")
            .transform.rotation = new Quaternion(0, 0, 0, 1);
        }	
	}
	
	void OnResumeBtnClick (ref POINTER_INFO ptr)
	{
        // This runs on every pointer event, not only a tap, so a press that slides off still turns
        // multi-touch back on while the menu stays open.
        Input.multiTouchEnabled = true;
		if ( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ) {
			Time.timeScale = 1f; // unpause
		    foreach (AudioSource src in audios)
		    {
                if (src == null)
                    continue;
				src.Play();
			}
		    if (bgm != null)
		    {
		        bgm.volume = 1f; // raise BGM volume to normal
                if (!bgm.isPlaying)
                    bgm.Play();
			}
			Destroy (gameObject);

            ValteRixPlayerPrefs.Save();
		}
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            transform.FindChild("Resume").FindChild("BotFundo")
            .transform.rotation = new Quaternion(0, 0, 1, 0);
        }
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF
            || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            transform.FindChild("Resume").FindChild("BotFundo")
            .transform.rotation = new Quaternion(0, 0, 0, 1);
        }	
	}
	
	/// <summary>
	/// Maps the slider value to a 1-based input mode; for example, a value of 0.6 rounds to 1 and
	/// gives mode 2. The controller is written only when the mode actually changes.
	/// </summary>
	void OnAccelerometerChanged (IUIObject obj)
	{
        int current = sprc.PlayerInputConfig;
        int chosen = Mathf.RoundToInt((obj as UISlider).Value) + 1;

        if (current != chosen)
            sprc.PlayerInputConfig = chosen;
	}

    /// <summary>
    /// On release the slider snaps to the nearest whole position. A tap toggles instead: at value 0
    /// the mode becomes 2 - 0 = 2 and the slider moves to 1, while at value 1 the mode becomes 1
    /// and the slider returns to 0.
    /// </summary>
    void OnAccelerometerReleased(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE
            || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            accelerometerSlider.Value = Mathf.Round(accelerometerSlider.Value);
        }
        else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            int current = sprc.PlayerInputConfig;
            int chosen = 2 - Mathf.RoundToInt(accelerometerSlider.Value);

            if (current != chosen)
                sprc.PlayerInputConfig = chosen;

            accelerometerSlider.Value = chosen - 1;
        }
    }

    /// <summary>
    /// Performs the same toggle as a tap on the accelerometer slider.
    /// </summary>
    void ToggleAccelerometer()
    {
        int current = sprc.PlayerInputConfig;
        int chosen = 2 - Mathf.RoundToInt(accelerometerSlider.Value);

        if (current != chosen)
            sprc.PlayerInputConfig = chosen;

        accelerometerSlider.Value = chosen - 1;
    }
   
    void OnRestartBtnClick(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            Time.timeScale = 1f;

        	// The click sound plays from a new object passed to LoadScreen.DontDestroy, which lets
        	// it keep playing through the level reload, and that object is destroyed once the
        	// clip's length has passed.
        	GameObject audioHolder = new GameObject("one shot audio");
 			LoadScreen.DontDestroy(audioHolder);
        	AudioSource audioSrc = audioHolder.AddComponent<AudioSource>();
        	audioSrc.clip = selectSound;
			audioSrc.volume = 0.5f;
        	audioSrc.Play ();
        	Destroy(audioHolder, selectSound.length);

		    ValteRixPlayerPrefs.Save();
            LoadScreen.LoadUsingLoadingScreen(LoadScreen.loadedLevelName);
        }
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            transform.FindChild("Restart").FindChild("BotFundo")
            .transform.rotation = new Quaternion(0, 0, 1, 0);
        }
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF
            || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            transform.FindChild("Restart").FindChild("BotFundo")
            .transform.rotation = new Quaternion(0, 0, 0, 1);
        }	
    }
    
	/// <summary>
	/// Looks up the offset slider if Start did not keep it, then passes its value to the race
	/// controller.
	/// </summary>
	void OnOffsetChanged()
	{
        if (offsetSlider == null)
        {
            Transform offsetPanel = transform.FindChild("OffsetPanel");
            if (offsetPanel != null)
                offsetSlider = transform.FindChild("OffsetPanel").FindChild("OffsetSlider").GetComponent<UISlider>();
        }

        sprc.SetInputOffset(offsetSlider.Value);
	}
	
	void OnWelrolinClick (ref POINTER_INFO ptr)
	{
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            
        }		
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            transform.FindChild("Welrolin").FindChild("BotFundo")
            .transform.rotation = new Quaternion(0, 0, 1, 0);
        }
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF
            || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            transform.FindChild("Welrolin").FindChild("BotFundo")
            .transform.rotation = new Quaternion(0, 0, 0, 1);
        }	
	}
}
