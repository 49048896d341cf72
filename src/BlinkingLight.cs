/*
 * Blinks this object's Light by flipping its enabled state every 0.3 seconds, starting at once.
 */
using UnityEngine;

public class BlinkingLight : MonoBehaviour {

	void Start () {
		// The method is looked up by this string, so renaming BlinkFunc breaks the blinking.
		InvokeRepeating("BlinkFunc", 0.0f, 0.3f);
	}

	void Update () {

	}

	public void BlinkFunc(){
		this.GetComponent <Light>().enabled = !this.GetComponent <Light>().enabled;
	}
}
