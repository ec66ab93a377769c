using UnityEngine;

// makes the text within the SpriteText a dollar-amount, with an amount given by the type of car you destroy.
// kills using weapons don't count, only running over the cars in levels with the BonusTrack special rule.
public class MoneyTextGUI : MonoBehaviour
{
    public enum MoneyCarType
    {
        Small = 0,
        Medium = 1,
        Big = 2
    }

    /// <summary>
    /// Static so MoneyCarDestroyed can be called without a reference; Start resets the total for
    /// each race.
    /// </summary>
    static bool changed;
    static int totalMoney = 0;
    void Start()
    {
        GetComponent<SpriteText>().Text = "$0";
        totalMoney = 0;
        changed = false;
        // Outside BonusTrack races the display removes itself, but the static total still counts.
        if ( RaceSettings.Instance.raceDefinition.specialRule != SpecialRule.BonusTrack )
            Destroy( gameObject );
    }

    void LateUpdate()
    {
        // The text is rebuilt only when the total has changed, and at most once per frame.
        if ( changed )
        {
            changed = false;
            GetComponent<SpriteText>().Text = string.Format( "${0}", totalMoney );
        }
    }

    public static void MoneyCarDestroyed( MoneyCarType cartype )
    {
        changed = true;
        switch ( cartype )
        {
            case MoneyCarType.Big:
                totalMoney += GlobalVars.MoneyCarBigMultiplyFactor;
                break;
            case MoneyCarType.Medium:
                totalMoney += GlobalVars.MoneyCarMediumMultiplyFactor;
                break;
            case MoneyCarType.Small:
                totalMoney += GlobalVars.MoneyCarSmallMultiplyFactor; // actually this is the final boss...
                break;
        }
    }
}
