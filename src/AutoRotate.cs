/*
 * Counter-rotates this transform each frame while the coroutine runs: when the root is mirrored on
 * x, its local z angle becomes 180 minus twice the parent's world z angle, otherwise 0. The
 * properties cache the three transforms on first use; ActiveAutoRotate starts the loop and
 * DiactiveAutoRotate or disabling stops it.
 */
using System.Collections;
using UnityEngine;

public class AutoRotate : MonoBehaviour
{		
	Transform thisTranform;
	public Transform ThisTranform
	{
		get
		{
			if (thisTranform == null)
			{
				thisTranform = transform;
			}
			return thisTranform;
		}
	}

	Transform parentTranform;
	public Transform ParentTranform
	{
		get
		{
			if (parentTranform == null)
			{
				parentTranform = transform.parent;
			}
			return parentTranform;
		}
	}
	Transform rootTranform;
	public Transform RootTranform
	{
		get
		{
			if (rootTranform == null)
			{
				rootTranform = transform.root;
			}
			return rootTranform;
		}
	}
	IEnumerator autoRotateCoroutine;
	IEnumerator StartAutoRotate()
	{
		while (true)
		{
			// Example: a parent at 30 degrees with a negative root x scale gives 120, while a
			// positive scale multiplies the angle by 0.
			ThisTranform.localEulerAngles = new Vector3(0, 0, (180 - ParentTranform.eulerAngles.z * 2) * (Mathf.Sign(RootTranform.localScale.x) > 0 ? 0 : 1));
			yield return new WaitForEndOfFrame();
		}
	}

	public void ActiveAutoRotate()
	{
		autoRotateCoroutine = StartAutoRotate();
		StartCoroutine(autoRotateCoroutine);
	}

	public void DiactiveAutoRotate()
	{
		if(autoRotateCoroutine!=null)
		{
			StopCoroutine(autoRotateCoroutine);

		}
	}

	public void OnDisable () {
		DiactiveAutoRotate();
	}
}
