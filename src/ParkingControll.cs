/*
 * Runs in the editor as well as in play, and hides the parking space once this object sits on it
 * in line with it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParkingControll : MonoBehaviour {

	[SerializeField] private Transform parkingSpace;
	[SerializeField] private Vector3 playerRotation;
	[SerializeField] private Vector3 parkingRotation;
	[SerializeField] private Vector3 playerPositionNormalized;
	[SerializeField] private Vector3 parkingPositionNormalized;
	[SerializeField] private float dotProdRot;
	[SerializeField] private float dotProdPos;
	
	void Update () {
		playerRotation = gameObject.transform.right;
		parkingRotation = parkingSpace.right;
		playerPositionNormalized = transform.position.normalized;
		parkingPositionNormalized = parkingSpace.position.normalized;
		dotProdRot = Vector3.Dot (playerRotation, parkingRotation) * 100;
		dotProdPos = Vector3.Dot (playerPositionNormalized, parkingPositionNormalized) * 100;
		// Both dot products are scaled by 100: facing needs right vectors less than about 8
		// degrees apart, and position needs directions from the world origin less than about 1.1
		// degrees apart, plus a distance under 0.2.
		if (dotProdRot > 99f && dotProdPos > 99.98 && Vector3.Distance (transform.position, parkingSpace.position) < 0.2f) {
			parkingSpace.gameObject.SetActive (false);
		}
	}
}
