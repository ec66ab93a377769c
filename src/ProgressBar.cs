/*
 * Sets the attached UIProgressBar to 30% full when the object starts.
 */
using UnityEngine;
using System.Collections;

public class ProgressBar : MonoBehaviour
{
	void Start(){
		GetComponent<UIProgressBar>().Value = 0.3f;
	}
	
	void Update(){
		
	}
}
