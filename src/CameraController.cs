/*
 * Spawns the chosen car at a marker object, then makes this orthographic camera follow it, zooming
 * out while it moves and in when it slows, clamped so the view stays inside the background sprite.
 * CheckBounds refits the zoom to the sprite and recomputes the clamp limits, so it runs after
 * every zoom step.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	public float maxCamOrtSize = 4f;
	public float minCamOrtSize = 3f;

	private float rightBound, leftBound;
	private float topBound, bottomBound;
	private Transform target;
	private Rigidbody2D targetRigidbody2D;
	private SpriteRenderer spriteBounds;
	private Camera m_camera;
	private float vertExtent, horzExtent;
	private Vector3 pos;
	private float camOrtSize;
	
	void Start(){
		m_camera = GetComponent<Camera> ();
		GameObject tempObject = GameObject.Find ("PositionPlayer");
		// The prefab is picked by car number, for example Player2 when currentCar is 2.
		GameObject tempPlayer = Instantiate( Resources.Load("Player" + GameController.instance.currentCar), tempObject.transform.position, tempObject.transform.rotation) as GameObject;
		target = tempPlayer.transform;
		targetRigidbody2D = target.gameObject.GetComponent<Rigidbody2D> ();
		spriteBounds = GameObject.Find ("BackgroundGame").GetComponentInChildren<SpriteRenderer>();
		Destroy (tempObject);
		if (spriteBounds != null) {
			CheckBounds ();
		}
	}
	
	void Update () {
		if (!GameController.instance.isGameRunning ()) {
			return;
		}
		if (targetRigidbody2D != null) {
			if (targetRigidbody2D.velocity.magnitude >= 0.5f) {
				// Speeds from 0.4 up to 0.5 change nothing, so the zoom does not flicker around
				// one threshold; the size is tested before the step, so it can end up to 0.01 past
				// the maximum.
				if (m_camera.orthographicSize <= maxCamOrtSize) {
					m_camera.orthographicSize += 0.01f;
					CheckBounds();
				}
			}
			else if (targetRigidbody2D.velocity.magnitude < 0.4f && m_camera.orthographicSize >= minCamOrtSize) {
				m_camera.orthographicSize -= 0.005f;
				CheckBounds();
			}
			pos = new Vector3 (target.position.x, target.position.y, transform.position.z);
			pos.x = Mathf.Clamp (pos.x, leftBound, rightBound);
			pos.y = Mathf.Clamp (pos.y, bottomBound, topBound);
			transform.position = pos;
		}
	}

	void CheckBounds() {
		// Here the extents are the full view height and width, as orthographicSize is half the
		// height; further down they are reset to half-sizes.
		vertExtent = m_camera.orthographicSize * 2;
		horzExtent = vertExtent * Screen.width / Screen.height;
		// Check if horizontal size is too big
		if (horzExtent > spriteBounds.sprite.bounds.size.x) {
			// in that case set vertical size to horizontal bound size
			vertExtent = spriteBounds.sprite.bounds.size.x * Screen.height / Screen.width;
			m_camera.orthographicSize = vertExtent * 0.5f;
		}
		// check if vertical size is too big and set it to sprite height
		if (vertExtent > spriteBounds.sprite.bounds.size.y) {
			m_camera.orthographicSize = spriteBounds.sprite.bounds.size.y * 0.5f;
		}
		// save horizontal and vertical camera sizes
		vertExtent = m_camera.orthographicSize;
		horzExtent = vertExtent * Screen.width / Screen.height;
		// initialize camera bounds
		leftBound = horzExtent - spriteBounds.sprite.bounds.size.x * 0.5f;
		rightBound = spriteBounds.sprite.bounds.size.x * 0.5f - horzExtent;
		bottomBound = vertExtent - spriteBounds.sprite.bounds.size.y * 0.5f;
		topBound = spriteBounds.sprite.bounds.size.y * 0.5f - vertExtent;
	}
}
