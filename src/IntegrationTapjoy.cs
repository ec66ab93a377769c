using System.Collections;
using UnityEngine;

public class IntegrationTapjoy : MonoBehaviour
{
    private static GameObject tapjoyChecker;

    private static bool querying;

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
    /// Writes -1 to i.v when a query is already running or when the status reports failure;
    /// otherwise it writes the points received, which are spent at once and credited as coins.
    /// </summary>
    public static IEnumerator GetCoins(IntContainer i)
    {
        if (querying)
        {
            i.v = -1;
            yield break;
        }
        TapjoyConnectPlugin.GetTapPoints();
        querying = true;
        int iPtr = TapjoyConnectPlugin.GetTapPointsStatus();
        // Polls once per frame until the status becomes 1 (success) or 2 (failure).
        while (iPtr != 1 && iPtr != 2)
        {
            yield return null;
            iPtr = TapjoyConnectPlugin.GetTapPointsStatus();
        }
        if (iPtr == 1)
        {
            i.v = TapjoyConnectPlugin.QueryTapPoints();
            TapjoyConnectPlugin.SpendTapPoints(i.v);
            if (Money.Instance == null)
            {
                // When no Money instance exists, the stored balance is changed directly, with 2000
                // as the default when none is saved.
                ValteRixPlayerPrefs.SetInt("Money", ValteRixPlayerPrefs.GetInt("Money", GlobalVars.initialMoney) + i.v);
                ValteRixPlayerPrefs.Save();
            }
            else
            {
                Money.Instance.UpdateMoney(i.v);
            }
        }
        else
        {
            i.v = -1;
        }
        querying = false;
    }
}
