/*
 * Drives a button image through frame-by-frame open and close animations. The first click plays
 * the open frames, makes the image fully opaque and schedules PlayClose three seconds later. A
 * click while open cancels that timer, dims the image to 0.7 alpha and asks PuzzleSceneManager to
 * exit the chapter, after which every click is ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class AlvitroControl : MonoBehaviour {
	/// <summary>
	/// Each sprite list pairs index by index with its timeline list, which holds the seconds that
	/// frame stays on screen, so a timeline needs at least as many entries as its sprite list.
	/// </summary>
	[SerializeField]
	private List<Sprite> openAnimationSprites = new List<Sprite>();
	[SerializeField]
	private List<float> openAnimationTimeline = new List<float>();
	[SerializeField]
	private List<Sprite> closeAnimationSprites = new List<Sprite>();
	[SerializeField]
	private List<float> closeAnimationTimeline = new List<float>();
	
	private Image _image;
	private bool _isOpen;
	private bool _isInAnim;
	private bool _isExit;
	
	// Use this for initialization
	void Start () {
		_image = GetComponent<Image> ();
		Button button = GetComponent<Button> ();
		if (button == null) {
			button = gameObject.AddComponent <Button>();
		}
		button.onClick.AddListener (() => {
			if (_isExit) {
				return;
			}
			// While closed, clicks during any running animation are dropped, including the close
			// animation that PlayClose starts.
			if (!_isOpen) {
				if (_isInAnim) {
					return;
				}
				StartCoroutine(PlayOpenAnimation());
				Invoke("PlayClose", 3.0f);
				_image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 1.0f);
				_isOpen = true;
			} else {
				CancelInvoke("PlayClose");
				_image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 0.7f);
				_isOpen = false;
				_isExit = true;
				WonderSingleton<PuzzleSceneManager>.Instance.ExitChapter();
			}
		});
		_isOpen = false;
		_isInAnim = false;
		_isExit = false;
	}
	
	private void PlayClose() {
		StartCoroutine(PlayCloseAnimation());
		_image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 0.7f);
		_isOpen = false;
	}
	
	private IEnumerator PlayOpenAnimation() {
		_isInAnim = true;
		int count = openAnimationSprites.Count;
		for (int i = 0; i < count; i++) {
			_image.sprite = openAnimationSprites[i];
			yield return new WaitForSeconds(openAnimationTimeline[i]);
		}
		_isInAnim = false;
	}
	
	private IEnumerator PlayCloseAnimation() {
		_isInAnim = true;
		int count = closeAnimationSprites.Count;
		for (int i = 0; i < count; i++) {
			_image.sprite = closeAnimationSprites[i];
			yield return new WaitForSeconds(closeAnimationTimeline[i]);
		}
		_isInAnim = false;
	}
}
