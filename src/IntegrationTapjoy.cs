/*
 * Wraps an offer-wall plugin. Init connects once and creates a checker object, ShowOffers opens
 * the offers, and GetCoins is a coroutine that polls for the player's point balance, spends all of
 * it and credits it as money.
 */
using System.Collections;
using UnityEngine;

public class IntegrationTapjoy : MonoBehaviour
{
    private static GameObject tapjoyChecker;

    private static bool querying;

    /// <summary>
    /// Guards Init so that repeat calls neither reconnect nor create a second checker object.
    /// </summary>
    private static bool initd = false;

    public static void Init()
    {
        if (initd) return;
        TapjoyConnectPlugin.RequestTapjoyConnect("YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY");
        TapjoyConnectPlugin.InitVideoAd(3);
        tapjoyChecker = new GameObject("TapjoyChecker");
        tapjoyChecker.AddComponent<TapjoyChecker>();
        initd = true;
    }

    public static void ShowOffers()
    {
        TapjoyConnectPlugin.ShowOffers();
    }

    /// <summary>
    /// Writes -1 to points.v when a query is already running or when the status reports failure;
    /// otherwise it writes the points received, which are spent at once and credited as coins.
    /// </summary>
    public static IEnumerator GetCoins(IntContainer points)
    {
        if (querying)
        {
            points.v = -1;
            yield break;
        }
        TapjoyConnectPlugin.GetTapPoints();
        querying = true;
        int status = TapjoyConnectPlugin.GetTapPointsStatus();
        // Polls once per frame until the status is 1 (success) or 2 (failure).
        while (status != 1 && status != 2)
        {
            yield return null;
            status = TapjoyConnectPlugin.GetTapPointsStatus();
        }
        if (status == 1)
        {
            points.v = TapjoyConnectPlugin.QueryTapPoints();
            TapjoyConnectPlugin.SpendTapPoints(points.v);
            if (Money.Instance == null)
            {
                // Without a live Money instance, the points are added straight to the stored
                // "Money" value, starting from initialMoney if nothing is stored.
                ValteRixPlayerPrefs.SetInt("Money", ValteRixPlayerPrefs.GetInt("Money", GlobalVars.initialMoney) + points.v);
                ValteRixPlayerPrefs.Save();
            }
            else
            {
                Money.Instance.UpdateMoney(points.v);
            }
        }
        else
        {
            points.v = -1;
        }
        querying = false;
    }
}
