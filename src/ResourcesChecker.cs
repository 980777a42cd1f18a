/*
 * A lazily created singleton that swaps sprites on active SpriteRenderers and Images for versions
 * loaded from a Resources folder named after a QualitySetting value. ChangeQuality loads that
 * folder, then gives each renderer the sprite whose name matches, and leaves unmatched ones
 * unchanged. The static helpers read the instance field directly rather than Instance, so
 * ChangeQuality must already have run on it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class ResourcesChecker : MonoBehaviour
{
	static ResourcesChecker instance;
	Sprite[] resourceSprites;

	public static ResourcesChecker Instance {
		get {
			if (instance == null) {
				// Created on demand and kept across scene loads.
				instance = new GameObject ("ResourceChecker").AddComponent<ResourcesChecker> ();
				DontDestroyOnLoad (instance);
				Resources.UnloadUnusedAssets ();
			}
			return instance;
		}
	}

	public static Sprite GetSpriteFromResource<T> (GameObject spriteRender, Sprite originalSprite)
	{
		GameObject target = spriteRender.transform.root.gameObject;
		string nameSprite = null;
		// If the root holds more than one T, names are qualified; for example, root "Tank" with
		// child "Wheel" looks for "Tank_Wheel".
		if (target.GetComponentsInChildren<T> (true).Length > 1) {
			nameSprite = target.name + "_" + spriteRender.gameObject.name;
		} else {
			nameSprite = spriteRender.gameObject.name;
		}

		Sprite spriteReturn = Array.Find (instance.resourceSprites, (item) => item.name == nameSprite);

		if (spriteReturn == null) {
			// Falls back to the plain object name, then to the original sprite.
			spriteReturn = Array.Find (instance.resourceSprites, (item) => item.name == spriteRender.gameObject.name);
		}
		if (!spriteReturn)
			return originalSprite;
		else
			return spriteReturn;
	}

	public static bool CheckSpriteOnResource<T> (GameObject spriteRender, Sprite originalSprite)
	{
		GameObject target = spriteRender.transform.root.gameObject;
		string nameSprite = null;
		if (target.GetComponentsInChildren<T> (true).Length > 1) {
			nameSprite = target.name + "_" + spriteRender.gameObject.name;
		} else {
			nameSprite = spriteRender.gameObject.name;
		}

		Sprite spriteReturn = Array.Find (instance.resourceSprites, (item) => item.name == nameSprite);
		// No fallback name here: true only when the original equals the sprite found under the
		// composed name, or when both are null.
		if (originalSprite != spriteReturn) {
			return false;
		} else {
			return true;
		}
	}

	public void ChangeQuality (QualitySetting qualitySetting)
	{
		if (resourceSprites != null) {
			// Dropping the old references lets UnloadUnusedAssets free the previous set.
			Array.Clear (resourceSprites, 0, resourceSprites.Length);
			Resources.UnloadUnusedAssets ();
		}

		var objects = Resources.LoadAll (qualitySetting.ToString (), typeof(Sprite));
		resourceSprites = new Sprite[objects.Length];
		for (int i = 0; i < objects.Length; i++) {
			resourceSprites [i] = objects [i] as Sprite;
		}

		var spriteRenderer = FindObjectsOfType<SpriteRenderer> ();
		for (int i = 0; i < spriteRenderer.Length; i++) {
			spriteRenderer [i].sprite = GetSpriteFromResource<SpriteRenderer> (spriteRenderer [i].gameObject, spriteRenderer [i].sprite);
		}

		var images = FindObjectsOfType<Image> ();
		for (int i = 0; i < images.Length; i++) {
			images [i].sprite = GetSpriteFromResource<Image> (images [i].gameObject, images [i].sprite);
		}
	}
}
