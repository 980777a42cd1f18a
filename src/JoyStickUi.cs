/*
 * Serializable holder of a control object and four direction-named objects.
 */
using UnityEngine;

[System.Serializable]
public class JoyStickUi
{
	public GameObject control;
	public GameObject left;
	public GameObject right;
	public GameObject up;
	public GameObject down;
}
