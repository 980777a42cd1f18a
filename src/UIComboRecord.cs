/*
 * Counts kill combos on screen. Awake registers for ENEMY_DEAD, and every event delivered to
 * OnEvent adds one to the combo, rewrites the "COMBO X n" text, raises the Animator's show flag
 * and fires its combo trigger. Each kill restarts a timer of timeCombo seconds. When a timer runs
 * out with no newer kill, DeactiveComboShow resets the count and hides the display. The best
 * streak is also pushed into GameManager.HighestCombo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIComboRecord : MonoBehaviour,IListener {

    public Text textCombo;
    public float timeCombo = 1;
    private readonly string default_prefixString = "COMBO X ";

    private Animator animator;
    private int currentCombo;
    private bool isActive;
    private IEnumerator coroutineComboCheck;

    private void Awake()
    {
        animator=GetComponent<Animator>();
        EventGame.Instance.AddListener(EVENT_TYPE.ENEMY_DEAD,this);
    }

    private void OnEnable()
    {
        // Re-enabling the object starts a fresh streak from zero.
        isActive = false;
        currentCombo = 0;
    }

    private void ShowCombo(int numberKill)
    {
        textCombo.text = default_prefixString+numberKill.ToString();
    }
    private void DeactiveComboShow()
    {
        isActive = false;
        currentCombo = 0;
        animator.SetBool(HashIDs.Instance.UIShowCombo,false);
    }
    private IEnumerator ComboCheck()
    {
        yield return new WaitForSeconds(timeCombo);
        DeactiveComboShow();
    }
    public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        currentCombo++;
        ShowCombo(currentCombo);
        // The show flag is raised once per streak; later kills in the same streak only refire the
        // trigger below.
        if(!isActive)
        {
            animator.SetBool(HashIDs.Instance.UIShowCombo, true);
            isActive=true;
        }
        
        // HighestCombo only ever grows here: a streak of 4 after a best of 6 leaves it at 6.
        if(currentCombo>GameManager.Instance.HighestCombo)
        {
            GameManager.Instance.HighestCombo=currentCombo;
        }

        // Only the newest kill's timer may end the streak. With timeCombo 1, kills at 0 s and 0.8
        // s end the combo at 1.8 s, not at 1 s.
        if(coroutineComboCheck!=null)
        {
            StopCoroutine(coroutineComboCheck);
        }
        coroutineComboCheck=ComboCheck();
        StartCoroutine(coroutineComboCheck);
        animator.SetTrigger(HashIDs.Instance.UIComboTrigger);
    }
}
