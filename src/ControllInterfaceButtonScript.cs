/*
 * Holds public pressed and gear flags for an on-screen control button.
 */
using UnityEngine;

public class ControllInterfaceButtonScript : MonoBehaviour {

	public bool isPressed;
	public bool isGear;
	
	public void OnPointerDown(){
	}
	
	public void OnPointerUp(){
	}
}
