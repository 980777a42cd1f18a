/*
 * Reparents this object under the main camera on Awake so it moves with the camera.
 */
using UnityEngine;

public class BackgroundRegistMainCamera : MonoBehaviour {

	void Awake () {
		transform.SetParent(Camera.main.transform);
	}
}
