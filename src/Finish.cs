/*
 * Bursts this object's particle emitter for one second; OnFinish only runs when it is started as a
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class Finish : MonoBehaviour {

    public IEnumerator OnFinish() {
        particleEmitter.emit = true;
        yield return new WaitForSeconds(1);
		particleEmitter.emit = false;
    }
 
}
