/*
 * Stands in for a bot: on Awake it loads a random bot prefab asynchronously, spawns it at this
 * object's pose, copies the driving settings below onto its BotController, flags GameController as
 * loaded and then removes itself.
 */
using UnityEngine;
using System.Collections;

public class BotPosition : MonoBehaviour {

	[SerializeField]
	private bool isStatic;
	[SerializeField]
	private bool hasSenzor;
	[SerializeField]
	private bool followsWaypoints;
	[SerializeField]
	private float engineSpeedMax = 10f;
	[SerializeField]
	private float steeringAngleMax = 45f;
	
	void Awake () {
		StartCoroutine (LoadBot (transform.position, transform.rotation));
	}
	
	IEnumerator LoadBot (Vector3 position, Quaternion rotation) {
		// RandomNumber includes its upper end, so with totalBots at 5 the prefab loaded is one of
		// Bot1 to Bot5.
		ResourceRequest resourceRequest = Resources.LoadAsync("Bot" + GameController.instance.RandomNumber(1, GameController.instance.totalBots));
		while (!resourceRequest.isDone) {
			yield return null;
		}
		GameObject bot = Instantiate (resourceRequest.asset, position, rotation) as GameObject;
		bot.GetComponent<BotController>().engineSpeedMax = engineSpeedMax;
		bot.GetComponent<BotController>().steeringAngleMax = steeringAngleMax;
		bot.GetComponent<BotController> ().isStatic = isStatic;
		bot.GetComponent<BotController> ().hasSenzor = hasSenzor;
		bot.GetComponent<BotController> ().followsWaypoints = followsWaypoints;
		GameController.instance.isLoaded = true;
		// Removing the placeholder only after spawning keeps it alive while the load is pending.
		Destroy (this.gameObject);
	}
}
