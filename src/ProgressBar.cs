using UnityEngine; // Ensure the UnityEngine namespace is used
using System.Collections; // Ensure the System.Collections namespace is used

public class ProgressBar : MonoBehaviour
{
	void Start(){
		// The bar is set to 0.3 once; this class never changes it again.
		GetComponent<UIProgressBar>().Value = 0.3f;
	}
	
	void Update(){
		
	}
}
