/*
 * Fires a car weapon with ammo and a cooldown. FixedUpdate counts currentTimer down. When shoot is
 * held at zero, it either spends one round and calls Fire or plays the no-ammo sound. Update stops
 * the effects once the shot ends and the cooldown has run out. A special weapon starts empty and,
 * when empty, hands over to the chooser's weapon 0. Without input, ShowFire plays the effects
 * without bullets.
 */
using UnityEngine;
using System.Collections;

// Wraps a typical weapon firing structure. This includes a projectile prefab, that shoots out from the point
// given by the transform this is attached to, with an orientation also given by its rotation.
// It can have a checker structure (to only allow firing while the fire button is pressed, for example),
// a very simple cooldown structure (to control the firing rate) and an animation (to play something while firing).

public class WeaponFire : MonoBehaviour
{
    public float cooldown = 1.0f; //In seconds
    public int maxAmmo = 1000;
    public CarInput input;
    /// <summary>
    /// Starts at 0 for special weapons and at maxAmmo otherwise. SetCurrentAmmo writes it
    /// unclamped, while ChangeAmmo clamps it.
    /// </summary>
    int currentAmmo;
    /// <summary>
    /// Seconds until the next shot is allowed; it never drops below 0, and 0 means ready.
    /// </summary>
    float currentTimer;
    FireSpread fireSpread;
    public Animation fireAnimation;
    public PackedSprite otherAnimation;
    public bool rewindOnShoot;
    AudioSource shootingSound;
    public AudioClip shootingClip;
    public AudioClip noAmmoClip;
    public float shootingVolume = 0.25f;
    public float noAmmoVolume = 1.0F;
    public bool specialWeapon;
    public CarUseOne weaponChooser;
    bool showInput = false;

    private void Awake()
    {
        fireSpread = GetComponent<FireSpread>();
        shootingSound = audio;
        if ( specialWeapon )
        {
            currentAmmo = 0;
        }
        else
        {
            currentAmmo = maxAmmo;
        }
        if ( fireAnimation )
            fireAnimation.Play();
    }

    public void SetCurrentAmmo( int value )
    {
        currentAmmo = value;
    }

    public void ChangeAmmo( int ammoChange )
    {
        // With maxAmmo 1000, 995 + 20 gives 1000 and 3 - 10 gives 0.
        currentAmmo = Mathf.Clamp ( currentAmmo + ammoChange, 0, maxAmmo );
    }

    public int GetCurrentAmmo()
    {
        return currentAmmo;
    }

    public void SetInCooldown()
    {
        currentTimer = cooldown;
    }

    // make it show flamethrower fire for 0.5 seconds
    public void ShowFire()
    {
        StartCoroutine( SimulateFire() );
    }

    /// <summary>
    /// While showInput is true and there is no input, FixedUpdate calls NoBulletFire each time the
    /// cooldown ends, and Update keeps the effects from being stopped.
    /// </summary>
    IEnumerator SimulateFire()
    {
        showInput = true;
        yield return new WaitForSeconds( 0.5f );
        showInput = false;
    }

    /// <summary>
    /// Plays the same effects as Fire but spends no ammo and fires no bullet. With rewindOnShoot,
    /// the animation and sound restart on every call; otherwise they start only if not already
    /// playing.
    /// </summary>
    public void NoBulletFire()
    {
        if ( fireAnimation )
        {
            if ( rewindOnShoot )
            {
                fireAnimation.Rewind();
                fireAnimation.Play();
            }
            else if ( !fireAnimation.isPlaying )
            {
                fireAnimation.Play();
            }
        }

        if ( otherAnimation )
        {
            if ( rewindOnShoot )
            {
                otherAnimation.PlayAnim( 0 );
            }
            else if ( !otherAnimation.IsAnimating() )
            {
                otherAnimation.PlayAnim( 0 );
            }
        }

        if ( shootingSound )
        {
            shootingSound.clip = shootingClip;
            shootingSound.volume = shootingVolume;
            if ( rewindOnShoot )
            {
                shootingSound.Play();
            }
            else if ( !shootingSound.isPlaying )
            {
                shootingSound.Play();
            }
        }
        currentTimer = cooldown;
    }

    public void Fire()
    {
        if ( fireAnimation )
        {
            if ( rewindOnShoot )
            {
                fireAnimation.Rewind();
                fireAnimation.Play();
            }
            else if ( !fireAnimation.isPlaying )
            {
                fireAnimation.Play();
            }
        }

        if ( otherAnimation )
        {
            if ( rewindOnShoot )
            {
                otherAnimation.PlayAnim( 0 );
            }
            else if ( !otherAnimation.IsAnimating() )
            {
                otherAnimation.PlayAnim( 0 );
            }
        }

        if ( shootingSound )
        {
            shootingSound.clip = shootingClip;
            shootingSound.volume = shootingVolume;
            if ( rewindOnShoot )
            {
                shootingSound.Play();
            }
            else if ( !shootingSound.isPlaying )
            {
                shootingSound.Play();
            }
        }

        fireSpread.FireBullet();
        currentTimer = cooldown;
    }

    void FixedUpdate()
    {
        currentTimer = Mathf.Max( currentTimer - Time.deltaTime, 0 );
        // Ammo is taken before Fire, so the last round still fires and the count reads 0
        // afterwards.
        if ( input != null && input.shoot > 0 && currentTimer == 0 )
        {
            if ( currentAmmo > 0 )
            {
                currentAmmo--;
                Fire();
            }
            else
            {
                if ( fireAnimation && fireAnimation.isPlaying )
                {
                    fireAnimation.Rewind();
                    fireAnimation.Sample();
                    fireAnimation.Stop();
                }
                if ( otherAnimation && otherAnimation.IsAnimating() )
                {
                    otherAnimation.PauseAnim();
                }
                
                if( shootingSound )
                {
                    shootingSound.clip = noAmmoClip;
                    shootingSound.volume = noAmmoVolume;
                    if ( rewindOnShoot )
                    {
                        shootingSound.Play();
                    }
                    else if ( !shootingSound.isPlaying )
                    {
                        shootingSound.Play();
                    }
                }
                
                // An empty trigger pull also restarts the cooldown, so the no-ammo sound repeats
                // at most once per cooldown.
                currentTimer = cooldown;
            }
        }

        // While empty, this runs every step: it selects index 0 and puts that weapon in cooldown,
        // so it cannot fire until its own cooldown passes.
        if ( specialWeapon && weaponChooser != null && currentAmmo == 0 )
        {
            currentTimer = 0;
            weaponChooser.SetIndex( 0 );
            weaponChooser.GetSelected().GetComponent<WeaponFire>().SetInCooldown();
        }

        if ( input == null && showInput && currentTimer == 0 )
        {
            NoBulletFire();
        }

    }

    /// <summary>
    /// Returns the fire animation to its first frame, pauses the sprite animation and stops the
    /// sound.
    /// </summary>
    public void OnDisable()
    {
        //Initialize weapon fire animation, it can be used as a rotation information
        if ( fireAnimation )
        {
            // Enabling the state only around Sample applies time 0 without leaving the clip
            // playing.
            AnimationState state = fireAnimation[fireAnimation.clip.name];
            state.time = 0.0f;
            state.enabled = true;
            fireAnimation.Sample();
            state.enabled = false;
        }

        //Other animation
        if ( otherAnimation )
        {
            otherAnimation.PauseAnim();
        }

        if ( shootingSound )
        {
            shootingSound.Stop();
        }
    }

    void Update()
    {
        // Idle means no input and no ShowFire window, shoot released, or no ammo. The effects are
        // stopped only once the timer is 0, so each shot's animation and sound last at least one
        // cooldown.
        if ( ( input == null && !showInput ) ||
            ( input != null && input.shoot <= 0 ) || currentAmmo <= 0 )
        {
            if ( currentTimer == 0 )
            {
                if ( fireAnimation && fireAnimation.isPlaying )
                {
                    fireAnimation.Rewind();
                    fireAnimation.Sample();
                    fireAnimation.Stop();
                }
                if ( otherAnimation && otherAnimation.IsAnimating() )
                {
                    otherAnimation.PauseAnim();
                }
                if ( shootingSound && shootingSound.isPlaying )
                {
                    shootingSound.Stop();
                }
            }
        }
    }
}
