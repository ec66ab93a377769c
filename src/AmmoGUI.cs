/*
 * Shows the ammo count of the first car's selected weapon in this object's SpriteText each frame.
 * The cars come from the SinglePlayerRaceControl instance captured in Start. The CarUseOne under
 * the car's "Weapon" child is found once and cached. When no weapon is selected, the text shows
 * "-".
 */
using UnityEngine;

public class AmmoGUI : MonoBehaviour
{
    SinglePlayerRaceControl sprc;
    CarUseOne weaponGroup;
    // Use this for initialization
    void Start()
    {
        sprc = SinglePlayerRaceControl.instance;
    }

    // Update is called once per frame
    void Update()
    {
        SpriteText text = gameObject.GetComponent<SpriteText>();

        WeaponFire weapon = null;
        // With no cars in the race yet, the method returns and the text keeps its previous value.
        if ( sprc.cars != null && sprc.cars.Length > 0 )
        {
            if ( weaponGroup == null )
            {
                weaponGroup = sprc.cars[0].transform.FindChild( "Weapon" ).GetComponent<CarUseOne>();
            }

            if ( weaponGroup != null )
            {
                Transform selected = weaponGroup.GetSelected();
                if ( selected != null )
                {
                    weapon = selected.GetComponent<WeaponFire>();
                }
            }
        }
        else
        {
            return;
        }

        if ( weapon != null )
        {
            text.Text = weapon.GetCurrentAmmo().ToString();
        }
        else
        {
            text.Text = "-";
        }
    }
}
