// Stand-in for the Tapjoy offers plug-in (TapjoyConnectPlugin): a tap-point balance only a test raises.
public static class TapjoyConnectPlugin
{
    static int balance;
    static int status; // 0 = no answer yet, 1 = points received, 2 = failed

    // Test-readable state.
    public static bool Connected;
    public static int OffersShown;

    public static void RequestTapjoyConnect(string appId, string secretKey) { Connected = true; }

    public static void InitVideoAd(int count) { }

    public static void ShowOffers() { OffersShown++; }

    // Asks for the balance; the stand-in answers at once (status 1).
    public static void GetTapPoints() { status = 1; }

    public static int GetTapPointsStatus() { return status; }

    public static int QueryTapPoints() { return balance; }

    public static void SpendTapPoints(int points) { balance -= System.Math.Min(points, balance); }

    // Test-only: the player earned points from an offer.
    public static void AwardTapPointsForTest(int points) { balance += points; }

    public static int TapPointsForTest { get { return balance; } }

    internal static void Reset()
    {
        balance = 0;
        status = 0;
        Connected = false;
        OffersShown = 0;
    }
}
