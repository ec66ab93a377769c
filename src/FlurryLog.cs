/*
 * Sends the configured non-empty text to Flurry as one event at start.
 */
using UnityEngine;

public class FlurryLog : MonoBehaviour {
	
	public string TextToLogAtFlurry;

	void Start () {
		if (TextToLogAtFlurry != null && TextToLogAtFlurry.Length > 0) {
			FlurryPlugin.LogEvent(TextToLogAtFlurry, false);
		}
	}
}
