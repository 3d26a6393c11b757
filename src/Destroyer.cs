/*
 * Removes its GameObject one second after the object starts.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour {
	
	void Start(){
		Destroy (gameObject, 1);
	}

}
