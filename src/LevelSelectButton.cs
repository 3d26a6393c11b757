/*
 * Shows a level button's number, locks levels not yet selectable, highlights the current level and
 * starts the level when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectButton : MonoBehaviour {

	private int nr;
	public GameObject highlight;
	public GameObject lacat;
	public Text buttonNr;
	
	void OnEnable () {
		if (nr <= 0) {
			nr = 0;
			string localName = name.Replace("Button", string.Empty);
			// The level number is read from the name with "Button" removed, skipping five
			// characters; an unparsable name leaves 0 and the button does nothing.
			int.TryParse (localName.Substring(5, localName.Length-5), out nr);
		}
		if (nr > 0) {
			buttonNr.text = nr.ToString ();
			highlight.SetActive(false);
			lacat.SetActive (true);
			if (nr <= GameController.instance.selectableLevels) {
				if (nr == GameController.instance.currentLevel) {
					highlight.SetActive(true);
				}
				lacat.SetActive (false);
			}
		}
	}
	
	public void OnClick() {
		if (nr > 0) {
			GameController.instance.PlayGame (nr);
		}
	}
}
