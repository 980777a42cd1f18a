/*
 * Moves this MeshRenderer onto the UI sorting layer when the object wakes.
 */
using UnityEngine;

public class ChangeSorrtingLayerMeshRender : MonoBehaviour {

	void Awake () {
		GetComponent<MeshRenderer>().sortingLayerName = "UI";
	}

}
