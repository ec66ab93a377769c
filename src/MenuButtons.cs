/*
 * Drives the main menu: on start it does one-time service setup, hooks tap handlers onto the code
 * and play buttons, and parks the menu below the screen so that it slides up into place. Update
 * eases the menu toward the resting position captured in Start. The input handlers either swap to
 * another panel or load the next scene. The code and credits paths deactivate the menu and reset
 * it to the same off-screen point, so the slide-in replays whenever the menu is shown again.
 */
using UnityEngine;

public class MenuButtons : MonoBehaviour
{
	Vector3 finalPosition;
	public GameObject Credits;
	public GameObject ValteRixBar;
	public GameObject RedeemCode;
	Transform playBtn;
	Transform codeBtn;
	public GameObject RedeemCodeBtn;
	public AudioClip selectSound;
	public GameObject gameCenterButton;
	public GameObject openFeintButton;
	public GameObject welrolinButton;
	/// <summary>
	/// Static, so the setup in Start runs once per process even when the menu object is created
	/// again by a later scene load.
	/// </summary>
	static bool initialized = false;

	void Start()
	{
		if (!initialized)
		{
			IntegrationFlurry.Init();
			FlurryPlugin.LogEvent("GameStarted", false);		
			IntegrationTapjoy.Init();	
			if(LeaderboardManager.IsLeaderboardAvailable()) LeaderboardManager.Init(LeaderboardSettings.CreateInitSettings());
			initialized = true;
		}

		// These "BotFundo" children are the parts that get rotated to show a button's pressed
		// state.
		codeBtn = transform.FindChild("CodeButton").transform.FindChild("BotFundo");
		playBtn = transform.FindChild("PlayButton").transform.FindChild("BotFundo");		
		
		RedeemCodeBtn = transform.FindChild("CodeButton").gameObject;
		Destroy(gameCenterButton);
		Destroy(welrolinButton);

		IUIObject codeControl = (IUIObject)transform.FindChild("CodeButton").GetComponent(typeof(IUIObject));

		// On iPhone the redeem button is hidden and its handler is never registered. The play
		// button moves down 10 units, the other two buttons move up 10, and the background shrinks
		// by 0.1 in y to close the gap.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Vector3 buttonOffsetDistance = Vector3.down * 10;
			RedeemCodeBtn.SetActiveRecursively(false);
			transform.FindChild("PlayButton").position += buttonOffsetDistance;
			transform.FindChild("GameCenterButton").position -= buttonOffsetDistance;
			transform.FindChild("CreditsButton").position -= buttonOffsetDistance;
			transform.FindChild("FundoMain").transform.localScale -= new Vector3(0.0f, 0.1f, 0.0f);
		}
		else
		{
			codeControl.AddInputDelegate(doCode);
		}

		IUIObject playControl = (IUIObject)transform.FindChild("PlayButton").GetComponent(typeof(IUIObject));

		playControl.AddInputDelegate(doPlay);

		
		// The resting position must be read before the move to y = -200, because Update uses it as
		// the target.
		finalPosition = transform.position;
		transform.position = new Vector3(0.0f, -200.0f, 0.0f);
		
		ValteRixBar.GetComponent<UIPanel>().StartTransition("Bring In Forward");
	}
	
	void Update()
	{
		// Each frame covers 6% of the remaining offset, so the motion slows as it nears the
		// target. From 200 units away the first step is 12 units. Movement stops once the offset
		// is under 0.2 units, since 0.2 squared is 0.04.
		Vector3 dist = finalPosition - transform.position;
		
		if (dist.sqrMagnitude > 0.04f)
			transform.Translate(dist * 0.06f);
	}
	
			
	/// <summary>
	/// A press turns the button's background 180° about z, which is the quaternion (0,0,1,0).
	/// Release, move-off and release-off restore the identity rotation. A tap opens the redeem
	/// panel instead.
	/// </summary>
	void doCode(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			FlurryPlugin.LogEvent("MainMenu_to_RedeemCode", false);
			AudioSource.PlayClipAtPoint(selectSound, Vector3.zero, 0.25f);

			// The redeem panel is activated before the menu is deactivated. CodeManager.Start is
			// then called by hand to set it up again.
			RedeemCode.SetActiveRecursively(true);
			gameObject.SetActiveRecursively(false);
			
			transform.position = new Vector3(0.0f, -200.0f, 0.0f);

			RedeemCode.transform.FindChild("CodeManager").gameObject.GetComponent<CodeManager>().Start();

			ValteRixBar.GetComponent<UIPanel>().StartTransition("Dismiss Forward");
			// The rotation is reset before leaving, so the button does not look pressed when the
			// menu comes back.
			codeBtn.transform.rotation = new Quaternion(0,0,0,1);
		}
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			codeBtn.transform.rotation = new Quaternion(0,0,1,0);
		}
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
		{
			codeBtn.transform.rotation = new Quaternion(0,0,0,1);
		}
	}

	void doPlay(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			// The sound plays on its own persistent object, so it is not cut off by the "Garage"
			// scene load. The object removes itself after the clip's length.
			GameObject audioHolder = new GameObject("one shot audio");
			LoadScreen.DontDestroy(audioHolder);
			AudioSource audioSrc = (AudioSource)audioHolder.AddComponent(typeof(AudioSource));
			audioSrc.clip = selectSound;
			audioSrc.volume = 0.5f;
			audioSrc.Play();
			Destroy(audioHolder, selectSound.length);
			FlurryPlugin.LogEvent("MainMenu_to_Garage", false);
			LoadScreen.LoadUsingLoadingScreen("Garage");
			// The button stays turned to the pressed look while the loading screen takes over.
			playBtn.transform.rotation = new Quaternion(0,0,1,0);
		}
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			playBtn.transform.rotation = new Quaternion(0,0,1,0);
		}
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
		{
			playBtn.transform.rotation = new Quaternion(0,0,0,1);
		}
	}
	
	/// <summary>
	/// Follows the same steps as the code path, but shows the credits panel and starts its
	/// playback.
	/// </summary>
	void doCredits()
	{
		AudioSource.PlayClipAtPoint(selectSound, Vector3.zero, 0.25f);
		FlurryPlugin.LogEvent("MainMenu_to_Credits", false);
		Credits.SetActiveRecursively(true);
		gameObject.SetActiveRecursively(false);
		
		transform.position = new Vector3(0.0f, -200.0f, 0.0f);
		
		Credits.GetComponent<CreditsGUI>().play();
		
		ValteRixBar.GetComponent<UIPanel>().StartTransition("Dismiss Forward");
	}
	
	/// <summary>
	/// Opens the all-time view of the leaderboard with the given id.
	/// </summary>
	void doGameCenter()
	{	
		AudioSource.PlayClipAtPoint(selectSound, Vector3.zero, 0.25f);

		FlurryPlugin.LogEvent("GameCenterClicked", false);
		
		LeaderboardManager.ShowLeaderboard("com.valterix.3r.all", LeaderboardTimeScope.AllTime);
	}
	
	void doWelrolin()
	{
	}
}
