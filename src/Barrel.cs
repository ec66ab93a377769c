/*
 * Breaks a barrel apart when it receives OnDeath. The intact mesh is hidden, and two child halves
 * are shown, given gravity and pushed apart. The whole object is removed six seconds later. Start
 * must already have found the children named bottom, top and whole before OnDeath runs.
 */
using UnityEngine;
using System.Collections;

public class Barrel : MonoBehaviour {
    Transform bottom, top, whole;
    // Use this for initialization
    void Start () {
        bottom = transform.FindChild ("bottom");
        top = transform.FindChild ("top");
        whole = transform.FindChild ("whole");
    }

    IEnumerator OnDeath()
    {
        // Turning off the root collider first means nothing can hit the barrel again while its
        // halves fly.
        collider.enabled = false;

        whole.renderer.enabled = false;
        bottom.renderer.enabled = true;
        top.renderer.enabled = true;
        
        bottom.rigidbody.useGravity = true;
        top.rigidbody.useGravity = true;

        Vector3 topPos = top.transform.position;
        // The force is applied up to 10 units to the left or right of the half's position, so the
        // push also spins the piece.
        topPos.x += Random.Range(-10f, 10f);
        topPos.y -= 0.5f;
        
        // The top direction has a y of zero or more and the bottom direction a y of zero or less,
        // so the halves split up and down; z is left at 0.
        Vector3 topDir = new Vector3(Random.Range(-0.7f, 0.7f),
                                     Random.Range(0, 1f)).normalized;

        Vector3 botPos = bottom.transform.position;
        botPos.x += Random.Range(-10f, 10f);
        botPos.y -= 0.3f;
        
        Vector3 botDir = new Vector3(Random.Range(-0.7f, 0.7f),
                                     Random.Range(-1f, 0)).normalized;

        top.rigidbody.AddForceAtPosition(1200 * topDir, topPos);
        bottom.rigidbody.AddForceAtPosition(1200 * botDir, botPos);
        yield return new WaitForSeconds(6f);
        Destroy(gameObject);
    }

}
