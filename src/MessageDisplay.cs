/*
 * Shows queued message prefabs one at a time. Update instantiates the head of messagesQueue and
 * keeps it for a cooldown (countdownCooldown for the countdown, cooldown otherwise), then destroys
 * it. Flip, Kill, BadLand and Death drop their message when more than ten are waiting, while Place
 * clears the queue first. Death and BadLand reset the kill streak that Kill counts.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageDisplay : MonoBehaviour
{
    float currentCooldown;
    GameObject currentObject;
    public float countdownCooldown = 4.0f;
    public float cooldown = 1.0f;

    public GameObject countdown;
    public GameObject[] placePrefabs;
    public GameObject[] flipPrefabs;
    public GameObject[] deathPrefabs;
    public GameObject[] badLandPrefabs;
    public GameObject[] killPrefabs;
    public GameObject multikillPrefab;

    private int lastDeathIndex = -1;
    private int lastBadLandIndex = -1;
    private int lastKillIndex = -1;
    private int killCount;

    public List<GameObject> messagesQueue;
    public AudioClip finishWin;
    public AudioClip finishNormal;

    void Start()
    {
        messagesQueue = new List<GameObject>();
        currentObject = null;
        currentCooldown = 0.0f;
        killCount = 0;
    }

    void Update()
    {
        // While a message is shown, the queue is not read; the next message appears no sooner than
        // the frame after the current one is destroyed.
        if ( currentCooldown > 0.0f )
        {
            currentCooldown -= Time.deltaTime;
            if ( currentCooldown <= 0.0f )
            {
                currentCooldown = 0.0f;
                Destroy( currentObject );
            }
        }
        else if ( messagesQueue.Count > 0 )
        {
            // The countdown is recognised by reference to the countdown prefab and placed lower (y
            // 4.5 instead of 8).
            if ( messagesQueue[0] == countdown )
            {
                currentObject = Instantiate( messagesQueue[0], new Vector3( 3, 4.5f, 60 ), Quaternion.identity ) as GameObject;
                currentCooldown = countdownCooldown;
            }
            else
            {
                currentObject = Instantiate( messagesQueue[0], new Vector3( 3, 8, 60 ), Quaternion.identity ) as GameObject;
                currentCooldown = cooldown;
            }
            messagesQueue.RemoveAt( 0 );
        }
    }

    public void Countdown()
    {
        messagesQueue.Add( countdown );
    }

    public void Flip( int number )
    {
        if ( messagesQueue.Count > 10 )
        {
            return;
        }

        // Counts above the number of flip prefabs use the last one. The index is number - 1, so
        // number starts at 1; e.g. 5 flips with 3 prefabs uses index 2.
        if ( number > flipPrefabs.Length )
            number = flipPrefabs.Length;

        messagesQueue.Add( flipPrefabs[number - 1] );
    }

    /// <summary>
    /// Replaces anything still waiting and skips the queue-size check; place indexes placePrefabs
    /// from 0.
    /// </summary>
    public void Place( int place )
    {
        messagesQueue.Clear();
        messagesQueue.Add( placePrefabs[place] );
    }

    public void Kill()
    {
        if ( messagesQueue.Count > 10 )
        {
            return;
        }

        killCount++;
        // The first four kills in a streak get a random kill message, and the fifth and later get
        // the multikill prefab until Death or BadLand resets the count.
        if ( killCount < 5 )
        {
            int i;
            if ( lastKillIndex == -1 )
            {
                i = Random.Range( 0, killPrefabs.Length );
            }
            else
            {
                // we pick from a list with one element less, this ensures no repetition
                i = Random.Range( 0, killPrefabs.Length - 1 );
                // but if we pick something greater or equal to the last index, we need to bump it up to simulate the repetition we avoided.
                if ( i >= lastKillIndex )
                    i += 1;
            }
            // With 4 prefabs and a last index of 1, a draw of 0 stays 0, while draws of 1 or 2
            // become 2 or 3, so index 1 is skipped.
            lastKillIndex = i;
            messagesQueue.Add( killPrefabs[i] );
        }
        else
        {
            messagesQueue.Add( multikillPrefab );
        }
    }

    public void BadLand()
    {
        if ( messagesQueue.Count > 10 )
        {
            return;
        }

        int index = Random.Range( 0, badLandPrefabs.Length );
        // Unlike Kill, a repeat is only made less likely: there are at most two redraws, and the
        // last draw is kept even if it repeats.
        if ( index == lastBadLandIndex )
        {
            index = Random.Range( 0, badLandPrefabs.Length );
            if ( index == lastBadLandIndex )
            {
                index = Random.Range( 0, badLandPrefabs.Length );
            }
        }

        lastBadLandIndex = index;
        messagesQueue.Add( badLandPrefabs[index] );
        killCount = 0;
    }

    public void Death()
    {
        if ( messagesQueue.Count > 10 )
        {
            return;
        }

        int index = Random.Range( 0, deathPrefabs.Length );
        if ( index == lastDeathIndex )
        {
            index = Random.Range( 0, deathPrefabs.Length );
            if ( index == lastDeathIndex )
            {
                index = Random.Range( 0, deathPrefabs.Length );
            }
        }

        lastDeathIndex = index;
        messagesQueue.Add( deathPrefabs[index] );
        killCount = 0;
    }

    /// <summary>
    /// Place 0 plays the win clip, places 1 and 2 play the normal clip, and later places play
    /// nothing.
    /// </summary>
    public void PlayFinishSound( int place )
    {
        if ( place == 0 )
        {
            AudioSource.PlayClipAtPoint( finishWin, Vector3.zero );
        }
        else if ( place < 3 )
        {
            AudioSource.PlayClipAtPoint( finishNormal, Vector3.zero );
        }
    }
}
