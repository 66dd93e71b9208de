/*
 * On start, rotates its object a quarter turn on x and back, looping after 0.4 seconds.
 */
using UnityEngine;

public class RotateSample : MonoBehaviour {
	
	void Start () {
		iTween.RotateBy(gameObject, iTween.Hash("x", .25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
	}
}
