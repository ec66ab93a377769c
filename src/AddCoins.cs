/*
 * One component runs the shop buttons, and each object's name picks its role. The object named
 * "Money" keeps its label in step with the displayed balance, and the pack buttons show their coin
 * count and start purchases. The transaction flag, the popup, the closing flag and the like-button
 * guard are static, so every instance shares them. On Android a purchase goes from BuyInapp
 * through StartedTransaction (which opens the popup) to a billing check and then a purchase
 * request. The success, failure or cancel handler then shows a message and clears the flag once
 * the user presses OK. In the editor, GrantItem is called straight away.
 */
using UnityEngine;
using System.Collections;

public class AddCoins : MonoBehaviour {
	/// <summary>
	/// Static, so one active transaction blocks every button. StartedTransaction sets it; a cancel
	/// in WaitForCancel or EndedTransactionCoroutine (after OK) clears it.
	/// </summary>
	public static bool ongoingTransaction = false;
	
	public int coinsInPackage;
	public Popup popupPrefab;
	
	private static bool cancelled;
	
	/// <summary>
	/// One popup shared by all instances. StartedTransaction creates it only when none exists, and
	/// it is destroyed when the transaction ends or is cancelled.
	/// </summary>
	private static Popup popup;
	
	/// <summary>
	/// Close sets this and a pack button's Start clears it. While it is set, BuyInapp refuses coin
	/// packs but still lets the temporary bonus through.
	/// </summary>
	private static bool isClosing;
	
	// Known from the object's name as soon as the component exists, before Start runs.
	private string productIdentifier {
		// For example, an object named 500 gives the coins identifier with 500 appended, so
		// renaming a pack object changes the product it buys.
		get { return name == "TemporaryBonusInapp" ? "com.valterix.3r.temporarydouble" : "com.valterix.3r.coins" + name; }
	}
	
	public InappType inappType;
	
	public AudioSource sfx;
	
	public static SpriteText moneyLabel;
	
	void Start(){
		// The Money label starts at the formatted balance and is then kept current by MoneyCheck.
		if(name == "Money" ){
			moneyLabel = GetComponent<SpriteText>();
			moneyLabel.SetColor(GlobalVars.greenColor);
			moneyLabel.Text = Money.Instance.FormattedMoney();
			StartCoroutine(MoneyCheck()); 
		}
		else if(name != "TemporaryBonusInapp") {
			var color = GlobalVars.greenColor;
			// Each pack needs children named "bonus" and "cost" that carry a SpriteText; if one is
			// missing, FindChild returns null and the GetComponent call throws.
			SpriteText label = transform.FindChild("bonus").GetComponent<SpriteText>(); 
			label.SetColor(color);
			label.Text = Money.FormattedMoney(coinsInPackage);	
			
			color = GlobalVars.yellowColor;
			label = transform.FindChild("cost").GetComponent<SpriteText>(); 
			label.SetColor(color);
			
			isClosing = false;
		}
	}
	
	private static int variation;
	
	
	
	private static int currentShownMoney;
	/// <summary>
	/// Polls once per frame and rewrites the label only when Money's shown value changes. Because
	/// it is seeded with currentMoney, any gap between the two values is corrected on the first
	/// frame.
	/// </summary>
	IEnumerator MoneyCheck(){
		currentShownMoney = Money.Instance.currentMoney;
		while(true){
			if(currentShownMoney!=Money.Instance.currentShownMoney){
				currentShownMoney = Money.Instance.currentShownMoney;
				moneyLabel.Text= Money.FormattedMoney(currentShownMoney);
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Marks the shared transaction as active, creates the popup if needed and starts watching for
	/// the user's cancel.
	/// </summary>
	public void StartedTransaction(){
		if(ongoingTransaction) 
			print("Error: some transaction is already being processed");
		ongoingTransaction = true;
		cancelled = false;
		if(!popup)
			popup = (Popup)Instantiate(popupPrefab);
		StartCoroutine(WaitForCancel());
	}
	
	IEnumerator WaitForCancel(){
		yield return StartCoroutine(
			popup.DisplayAndWaitForCancel("Contacting app store...")			
		);
		// Pressing OK on this popup counts as a cancel. Later store callbacks then find no popup,
		// so ContinueTransaction skips it and EndedTransactionCoroutine only clears the flag.
		if(popup.okPressed){
			ongoingTransaction = false;
			cancelled = true;
			Destroy(popup.gameObject);
		}
	}
	
	private static bool likeCoroutineRunning;
	
	
	private void AddFree(){
		FlurryPlugin.LogEvent("AddFreeCoinsTapJoy", false);
		IntegrationTapjoy.ShowOffers();
	}
	
	private void AddLike(){
		// The static guard stops repeated taps from starting a second coroutine; every exit path
		// of LikeCoroutine resets it.
		if(likeCoroutineRunning){
			return;
		}
		likeCoroutineRunning = true;
		StartCoroutine(LikeCoroutine());
	}
	private void AddVideoFlurry(){
		
	}
	
	IEnumerator LikeCoroutine(){
		
		var likeButton = GameObject.Find("FacebookLikeButton").GetComponent<GetLikeButton>();
		if(likeButton.likedAlready){
			likeCoroutineRunning = false;
			yield break;
		}
		// Logging out first forces LoginSync to perform a fresh login.
		IntegrationFacebook.Logout();
		yield return StartCoroutine(IntegrationFacebook.LoginSync());
		// if login failed
		if(!IntegrationFacebook.WasLoginSyncSuccessful()){
			likeCoroutineRunning = false;
			yield break;
		}
		yield return StartCoroutine(likeButton.SearchForLike());

		// If the page is not liked yet, it is opened in the browser and the like is checked once
		// more after three seconds.
		if(!likeButton.likedAlready){
			
			Application.OpenURL("http://www.page.example/pages/game-page");
			yield return new WaitForSeconds(3);
			yield return StartCoroutine(likeButton.SearchForLike());
		}
		
		likeCoroutineRunning = false;
	}
	
	public void Close(){
		if(!ongoingTransaction){ // can't close if we're trying to contact the app store
			FlurryPlugin.LogEvent("ShopClosed", false);
			// Destroying the parent removes the whole shop; isClosing stays set until a pack's
			// Start runs again.
			Destroy(transform.parent.gameObject);
			isClosing = true;
		}
	}
	
	public void ContinueTransaction(string message){
		if(popup!=null){
			popup.Display(message);
		}
	}
	
	public void EndedTransaction(string message){
		StartCoroutine(EndedTransactionCoroutine(message));
	}
	
	/// <summary>
	/// The flag is cleared only after the user presses OK, so no new purchase can start while the
	/// result message is on screen.
	/// </summary>
	public IEnumerator EndedTransactionCoroutine(string message){
		if(popup != null){
			yield return StartCoroutine(
				popup.DisplayAndWaitForOK(message)
			);
			Destroy(popup.gameObject);
		}
		ongoingTransaction = false;
	}
	
	
	
	public void BuyInapp(){
		FlurryPlugin.LogEvent("TryingToBuy_" + productIdentifier, false);
		// A closing shop blocks only its own coin packs.
		if(ongoingTransaction || (isClosing && inappType == InappType.COINS)){
			print("Transaction already active. We won't start a new one.");
			return;
		}
		// On any other platform, only the attempt is logged.
		if(Application.platform == RuntimePlatform.Android){
			AndroidStartActualTransaction();
		}else if(Application.platform.ToString().EndsWith("Editor")){
			print("Application.platform == "+Application.platform);
			GrantItem();
		}
	}
	
	private void AndroidStartActualTransaction(){
		// StartedTransaction runs first so that the popup exists when ContinueTransaction shows
		// progress.
		StartedTransaction();
		
		IABAndroid.init("YOUR_BILLING_PUBLIC_KEY");
		IABAndroidManager.billingSupportedEvent += AndroidBillingSupported;
		IABAndroid.startCheckBillingAvailableRequest();
		
		ContinueTransaction("Requesting product...");
	}
	
	private void AndroidBillingSupported(bool supported){
		// Unsubscribing right away makes each billing check fire this handler once; otherwise
		// repeated purchases would pile up handlers.
		IABAndroidManager.billingSupportedEvent -= AndroidBillingSupported;
		
		if(supported){
			AndroidAddPurchaseCallbacks();
			IABAndroid.purchaseProduct(productIdentifier);
		}else{
			EndedTransaction("Cancelled.");
		}
	}
	
	private void AndroidAddPurchaseCallbacks(){
		// These are subscribed only after billing is confirmed. Each handler removes all three, so
		// the next purchase starts with a single set.
		IABAndroidManager.purchaseSucceededEvent += AndroidPurchaseSuccess;
		IABAndroidManager.purchaseFailedEvent += AndroidPurchaseFailed;
		IABAndroidManager.purchaseCancelledEvent += AndroidPurchaseCancelled;
	}
	private void AndroidRemovePurchaseCallbacks(){
		IABAndroidManager.purchaseSucceededEvent -= AndroidPurchaseSuccess;
		IABAndroidManager.purchaseFailedEvent -= AndroidPurchaseFailed;
		IABAndroidManager.purchaseCancelledEvent -= AndroidPurchaseCancelled;
	}
	
	private void AndroidPurchaseSuccess(string m){
		AndroidRemovePurchaseCallbacks();
		EndedTransaction("Purchase complete.");
		IABAndroid.stopBillingService();
	}
	
	private void AndroidPurchaseFailed(string m){
		AndroidRemovePurchaseCallbacks();
		EndedTransaction("Purchase failed. Please try again later.");
		IABAndroid.stopBillingService();
	}
	
	private void AndroidPurchaseCancelled(string m){
		AndroidRemovePurchaseCallbacks();
		EndedTransaction("Cancelled.");
		IABAndroid.stopBillingService();
	}
	
	public void GrantItem(){
		FlurryPlugin.LogEvent("Bought_" + productIdentifier + coinsInPackage, false); // ex: "Bought_com.ValteRix.3R_1000
		if(sfx !=null)
		{
			sfx.Play();
		}
		if(inappType == InappType.COINS) {
			int inapp=NotificationsHandler.inapp;
			if(inapp>0) {
				// For example, 1000 coins with inapp at 20 gives a bonus of 200 and adds 1200. The
				// cast truncates, so 333 coins at 15 gives 49.
				int bonus = (int)(coinsInPackage * inapp / 100f);
				Money.Instance.UpdateMoney(coinsInPackage + bonus);
				AlertDialog.OpenAlert1("Bonus!", "Due to today's bonus " + inapp + "% deal, you have been awarded " + bonus + " extra coins!", "Ok", string.Empty);
			}
			else {
				Money.Instance.UpdateMoney(coinsInPackage);
			}
		}
		else if(inappType == InappType.TEMPORARY_BONUS) {
			// The temporary bonus product leaves the coin balance untouched.
			NotificationsHandler.NotifyPaid();
		}
	}
}
