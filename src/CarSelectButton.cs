/*
 * Labels a car button with its unlock level and hides its lock once unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarSelectButton : MonoBehaviour {

	private int nr;
	public GameObject lacat;
	public Text unlocked;
	
	void OnEnable () {
		if (nr <= 0) {
			nr = 0;
			string localName = name.Replace("Button", string.Empty);
			// The car number comes from the name with "Button" removed, skipping its first three
			// characters.
			int.TryParse (localName.Substring(3, localName.Length-3), out nr);
		}
		if (nr > 0) {
			unlocked.text = "Available from level " + GameController.instance.levelUnlockCar[nr-1];
			lacat.SetActive (true);
			if (nr <= GameController.instance.selectableCars) {
				lacat.SetActive (false);
			}
		}
	}
}
