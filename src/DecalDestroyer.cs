/*
 * Removes its game object once lifeTime seconds have passed after starting.
 */
using UnityEngine;
using System.Collections;

public class DecalDestroyer : MonoBehaviour {

	public float lifeTime = 5f;
	IEnumerator Start () {
		yield return new WaitForSeconds( lifeTime );
		Destroy( gameObject );
	}
}
