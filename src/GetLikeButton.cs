/*
 * Checks with a Facebook graph request whether the user likes one page, and pays a one-time cash
 * reward if so. Awake subscribes the graph callbacks. The SearchForLike coroutine sends the
 * request for the user's likes and then yields each frame until a callback sets
 * graphRequestArrived. On success the result is searched recursively through nested tables and
 * lists for a value whose text equals LikeID. Two flags kept in persistent prefs stop new requests
 * once a like has been found or the reward has been paid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GetLikeButton : MonoBehaviour {
	public const string AppCode = "YOUR_FACEBOOK_APP_ID";
	public const string LikeID = "236990639701476";
	public const string URLToLike = "http://www.facebook.com/pages/Road-Warrior/236990639701476";

	/// <summary>
	/// Stored as 1 or 0 and saved at once. It holds whether the latest successful check found the
	/// like.
	/// </summary>
	private bool likeControl
	{
		set
		{
			ValteRixPlayerPrefs.SetInt("fb_like_like_control",(value)?1:0);
			ValteRixPlayerPrefs.Save();
		}
		get
		{
			return ValteRixPlayerPrefs.GetInt("fb_like_like_control")==1;
		}
	}
	
	public bool likedAlready
	{
		set
		{
			ValteRixPlayerPrefs.SetInt("fb_like_liked_already",(value)?1:0);
			ValteRixPlayerPrefs.Save();
		}
		get
		{
			return ValteRixPlayerPrefs.GetInt("fb_like_liked_already")==1;
		}
	}
	
	void Awake () {
		enableHandlers();
	}

	public void KillSearchForLike()
	{
		StopCoroutine("SearchForLike");
	}

	/// <summary>
	/// Cleared before each request and set by either callback. SearchForLike polls it once per
	/// frame, so it keeps waiting until one of the callbacks runs.
	/// </summary>
	bool graphRequestArrived = false;

	public IEnumerator SearchForLike()
	{
		// Finishes at once, with no request sent, if a like was already found or rewarded.
		if (likeControl==false && likedAlready == false) {
			graphRequestArrived = false;
			FacebookAndroid.graphRequest("me/likes", "GET", null);
			while (!graphRequestArrived) {
				yield return null;
			}
		}
	}

	
	#region Setup/Cleanup

	void enableHandlers()
	{
		FacebookAndroidManager.graphRequestDidSucceedEvent += facebookReceivedCustomRequest;
		FacebookAndroidManager.graphRequestDidFailEvent += facebookCustomRequestFailed;
	}
	
	
	void disableHandlers()
	{
		FacebookAndroidManager.graphRequestDidSucceedEvent -= facebookReceivedCustomRequest;
		FacebookAndroidManager.graphRequestDidFailEvent -= facebookCustomRequestFailed;
	}

	#endregion
	
	
	#region Facebook Callbacks

	void facebookReceivedCustomRequest( object result )
	{
		Debug.Log("graphRequestDidSucceedEvent");
		likeControl = LikeHandler(result);
		// Pays the 3000 cash at most once, because likedAlready is set after paying and later
		// successful checks then skip this block.
		if (likeControl && !likedAlready) {
			FlurryPlugin.LogEvent("FacebookLiked", false);

			
			AlertDialog.OpenAlert1("Facebook","You got 3000 Cash!","Ok",string.Empty);
			Money.Instance.UpdateMoney(3000);
			
			
			// FB gave us the like
			likedAlready = true;
		}
		graphRequestArrived = true;
	}

	
	void facebookCustomRequestFailed( string error )
	{
		Debug.Log("facebookCustomRequestFailed failed: " + error);
		graphRequestArrived = true;
	}

	#endregion

	public bool LikeHandler(object result) {
		// Only an exact ArrayList or Hashtable result is searched. A result of any other type
		// counts as no like.
		if (result.GetType() == typeof(ArrayList)) {
			return arraylistHasLike((ArrayList)result);
		}
		else if (result.GetType() == typeof(Hashtable)) {
			return hashtableHasLike((Hashtable)result);
		}
		else {
			return false;
		}
	}
	
	public bool arraylistHasLike(ArrayList result) {
		// Every element is expected to be a Hashtable, because the foreach casts each one to that
		// type.
		foreach (Hashtable item in result) {
			if (searchHashtableForLike(item)) {
				return true;
			}
		}
		return false;
	}
	
	public bool hashtableHasLike(Hashtable result) {
		return searchHashtableForLike(result);
	}
	
	public bool searchHashtableForLike(Hashtable item) {
		foreach (DictionaryEntry kv in item) {
			if (kv.Value is Hashtable) {
				if (searchHashtableForLike((Hashtable)kv.Value)) {
					return true;	
				}
			}
			else if (kv.Value is ArrayList) {
				if (searchArraylistForLike((ArrayList)kv.Value)) {
					return true;	
				}
			}
			else {
				// Leaf values are compared by their text, so the id matches whether it arrives as
				// a string or as a number.
				if (kv.Value.ToString() == LikeID) {
					return true; // We have a Like :D
				}
			}
		}
		return false;
	}
	
	public bool searchArraylistForLike(ArrayList result) {
		// Unlike inside a table, scalar list elements are not compared here; only nested tables
		// and lists are searched.
		foreach (object item in result) {
			if (item is Hashtable) {
				if (searchHashtableForLike((Hashtable)item)) {
					return true;
				}
			}
			else if (item is ArrayList) {
				if (searchArraylistForLike((ArrayList)item)) {
					return true;
				}
			}
		}
		return false;
	}
}
