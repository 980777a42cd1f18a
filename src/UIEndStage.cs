/*
 * Shows the stage-transition banners. ActiveAnimation sets the Animator's "endStage" flag, shows
 * the arrow, and then shows either the finish banner or the timed "go" banner. StopAnimation, the
 * timed coroutine and OnDisable all clear the flag and hide all three objects. The one stored
 * coroutine reference lets a new call or a stop cancel a pending auto-hide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIEndStage : MonoBehaviour {

	public GameObject UIGo;
	public GameObject UIFin;
    public GameObject UIArrow;
      
	public Animator anim;

    private IEnumerator coroutineWaitByTime;
	
	private void Awake()
	{
        // All banners start hidden, so nothing shows until ActiveAnimation is called.
        UIGo.SetActive(false);
        UIFin.SetActive(false);
        UIArrow.SetActive(false);
    }

	public void ActiveAnimation(bool endStage)
	{
        // The "go" banner hides itself after 1.5 seconds; the finish banner stays until
        // StopAnimation or OnDisable. A pending auto-hide is stopped so it cannot hide this banner.
        if(coroutineWaitByTime!=null) StopCoroutine(coroutineWaitByTime);
        anim.SetBool("endStage", true);
        UIArrow.SetActive(true);
        if (endStage)
		{
			UIFin.SetActive(true);
		}
		else
		{
            coroutineWaitByTime= WaitByTime(1.5f);
            StartCoroutine(coroutineWaitByTime);
			UIGo.SetActive(true);
		}
	}

    public void StopAnimation()
    {
        if(coroutineWaitByTime!=null) StopCoroutine(coroutineWaitByTime);
        anim.SetBool("endStage", false);
        UIGo.SetActive(false);
        UIFin.SetActive(false);
        UIArrow.SetActive(false);
    }
    /// <summary>
    /// Does the same reset as StopAnimation, but it does not stop a coroutine, because it is the
    /// stored coroutine itself.
    /// </summary>
    private IEnumerator WaitByTime(float time)
    {
        yield return new WaitForSeconds(time);
        anim.SetBool("endStage", false);
        UIGo.SetActive(false);
        UIFin.SetActive(false);
        UIArrow.SetActive(false);
    }

    private void OnDisable()
    {
        // Clears the banners and the endStage flag whenever the component is disabled, so it
        // starts clean the next time it is enabled.
        StopAnimation();
    }
}
