/*
 * Drives a menu Animator by firing named triggers from button callbacks. Awake fires "home", so
 * the first state is the home screen. Pause hides the joystick; character selection and replay
 * show it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIControl : MonoBehaviour {

	public GameObject mainBackGround;
	public GameObject uiHome;
	public GameObject mainHome;
	public GameObject selectCharacter;
	public GameObject map;
	public GameObject pauseUi;
	public GameObject playUi;
	public GameObject joystick;
	public GameObject gameOver;
	public GameObject victory;
	private Animator anima;
	
	void Awake()
	{
		anima= gameObject.GetComponent<Animator> ();

		// Needs anima assigned on the line above, because HomeButton fires a trigger on it.
		HomeButton();
	}
	public void PlayHomeButton()
	{
		anima.SetTrigger("selectCharacter");
	}
	public void HomeButton()
	{
		anima.SetTrigger("home");
	}
	public void PauseButton()
	{
		// The joystick is hidden while paused so it cannot take input behind the pause screen.
		joystick.SetActive (false);
		anima.SetTrigger("pause");

	}
	public void SelectCharacter()
	{
		joystick.SetActive (true);
		anima.SetTrigger("selectMap");
	}
	public void SelectLevel()
	{
		anima.SetTrigger("gameplay");
	}
	public void ReplayButton()
	{
		joystick.SetActive (true);
		anima.SetTrigger("gameplay");
	}
}
