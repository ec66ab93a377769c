/*
 * A credits screen. Start wires the "Xbutton" close control and calls play. play finds five child
 * panels by name, makes their sprites fully transparent and starts a "Bring In Forward" transition
 * on each. Closing plays backSound, reactivates MainMenu (hiding its redeem-code button on
 * iPhone), deactivates this screen and brings in ValteRixMenu.
 */
using UnityEngine;

public class CreditsGUI : MonoBehaviour
{
    public GameObject MainMenu;
    public GameObject ValteRixMenu;

    private IUIObject closeControl;
    private UIPanel programming;
    private UIPanel art;
    private UIPanel gamedesign;
    private UIPanel leveldesign;
    private UIPanel sound;

    public AudioClip backSound;
    // Use this for initialization
    void Start()
    {
        closeControl = (IUIObject)transform.FindChild( "Xbutton" ).GetComponent( typeof( IUIObject ) );
        closeControl.AddInputDelegate( doClose );

        play();
    }

    void doClose( ref POINTER_INFO ptr )
    {
        if ( ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE )
        {
            MorreDiabo();
        }
    }

    /// <summary>
    /// MainMenu is reactivated before RedeemCodeBtn is hidden, because SetActiveRecursively(true)
    /// would switch the button back on if the order were reversed.
    /// </summary>
    public void MorreDiabo()
    {
        AudioSource.PlayClipAtPoint( backSound, Vector3.zero, 0.5f );
        MainMenu.gameObject.SetActiveRecursively( true );
        if ( Application.platform == RuntimePlatform.IPhonePlayer )
        {
            MainMenu.GetComponent<MenuButtons>().RedeemCodeBtn.SetActiveRecursively( false );
        }
        gameObject.SetActiveRecursively( false );

        ValteRixMenu.GetComponent<UIPanel>().StartTransition( "Bring In Forward" );
    }

    /// <summary>
    /// The panel lookups are cached, so later calls only reset the colors and restart the
    /// transitions.
    /// </summary>
    public void play()
    {
        if ( programming == null )
        {
            programming = transform.FindChild( "Programming" ).GetComponent<UIPanel>();
        }
        if ( art == null )
        {
            art = transform.FindChild( "Art" ).GetComponent<UIPanel>();
        }
        if ( gamedesign == null )
        {
            gamedesign = transform.FindChild( "GameDesign" ).GetComponent<UIPanel>();
        }
        if ( leveldesign == null )
        {
            leveldesign = transform.FindChild( "LevelDesign" ).GetComponent<UIPanel>();
        }
        if ( sound == null )
        {
            sound = transform.FindChild( "Sound" ).GetComponent<UIPanel>();
        }


        // An alpha of zero hides each sprite before its transition starts.
        programming.GetComponent<PackedSprite>().SetColor( new Color( 0, 0, 0, 0 ) );
        art.GetComponent<PackedSprite>().SetColor( new Color( 0, 0, 0, 0 ) );
        gamedesign.GetComponent<PackedSprite>().SetColor( new Color( 0, 0, 0, 0 ) );
        leveldesign.GetComponent<PackedSprite>().SetColor( new Color( 0, 0, 0, 0 ) );
        sound.GetComponent<PackedSprite>().SetColor( new Color( 0, 0, 0, 0 ) );

        programming.StartTransition( "Bring In Forward" );
        art.StartTransition( "Bring In Forward" );
        gamedesign.StartTransition( "Bring In Forward" );
        leveldesign.StartTransition( "Bring In Forward" );
        sound.StartTransition( "Bring In Forward" );
    }
}
