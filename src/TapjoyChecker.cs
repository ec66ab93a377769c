/*
 * Polls every three seconds, outside races and loads, for earned cash; when the amount is positive
 * it shows an alert and refreshes the money label.
 */
using UnityEngine;
using System.Collections;

public class TapjoyChecker:MonoBehaviour {

	void Start () {
		LoadScreen.DontDestroy(gameObject);
		StartCoroutine(KeepChecking());
	}
	IEnumerator KeepChecking() {
		while (true) {
			// Polling is skipped during a race or a load, but the three-second wait still runs.
			if (SinglePlayerRaceControl.instance==null && !LoadScreen.duringLoad) {
				IntContainer points = new IntContainer();
				// Yielding on the inner coroutine makes points.v hold its result before the check
				// below.
				yield return StartCoroutine(IntegrationTapjoy.GetCoins(points));
				if (points.v>0) {
					AlertDialog.OpenAlert1("You've earned "+points.v+" cash", "Get back on your track: pimp your ride, power your car and upgrade your guns.", "Ok", gameObject.name);
					if (AddCoins.moneyLabel!=null && Money.Instance != null) {
						AddCoins.moneyLabel.Text = Money.Instance.FormattedMoney();
					}
				}
			}
			yield return new WaitForSeconds(3);
		}
	}
	/// <summary>
	/// The alert reports button clicks to this method by object name; it does nothing.
	/// </summary>
	private void AlertBtnClicked(string btn) {}
}
