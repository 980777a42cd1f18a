/*
 * Stores each child's local position and rotation at Awake and writes them back whenever the
 * object is disabled, so a pooled or re-enabled animated object starts again from its authored
 * pose.
 */
using UnityEngine;
[RequireComponent(typeof(Animator))]
public class AnimatorReseter : MonoBehaviour {

	Transform[] spriteChildTrans;
	Vector3[] posReset;
	Vector3[] rotReset;
	void Awake () {
		// The array starts with this object's own transform, so index 0 is skipped and every child
		// moves down by one slot.
		Transform[] spriteTrans = GetComponentsInChildren<Transform>(true);
		spriteChildTrans = new Transform[spriteTrans.Length-1];
		posReset  = new Vector3[spriteChildTrans.Length];
		rotReset = new Vector3[spriteChildTrans.Length];
		for (int i = 0; i < spriteChildTrans.Length; i++)
		{
			spriteChildTrans[i] = spriteTrans[i+1];
			posReset[i] = spriteTrans[i+1].localPosition;
			rotReset[i] = spriteTrans[i+1].localEulerAngles;
		}
	}

	void OnDisable()
	{
		//Reset child transforms to their initial pose
		GetComponent<Animator>().enabled = false;
		for (int i = 0; i < posReset.Length; i++)
		{
			spriteChildTrans[i].localPosition = posReset[i];
			spriteChildTrans[i].localEulerAngles = rotReset[i];
		}
		GetComponent<Animator>().enabled = true;
	}
}
