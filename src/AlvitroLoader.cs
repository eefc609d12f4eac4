/*
 * Loads sceneName once this GameObject's VideoPlayer reaches the end of its clip, and picks how
 * the video fills the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class AlvitroLoader : MonoBehaviour {
	public string sceneName;
	private VideoPlayer _mPlayer;
	// Use this for initialization
	void Start () {
		_mPlayer = GetComponent<VideoPlayer> ();
		//注册播放结束事件
		_mPlayer.loopPointReached += LoadScene;
		float w = Screen.width;
		float h = Screen.height;
		float ratio = w /h;
		// Screens wider than 16:9 fit by width and all others by height: 2340x1080 gives 2.17 and
		// FitHorizontally, while 1024x768 gives 1.33 and FitVertically.
		if (ratio > 16f / 9f) {
			_mPlayer.aspectRatio = VideoAspectRatio.FitHorizontally; 
		} else {
			_mPlayer.aspectRatio = VideoAspectRatio.FitVertically;
		}

	}
	
	private void LoadScene (VideoPlayer vp) {
		if (sceneName.Length > 0) {
			SceneManager.LoadScene (sceneName);
		}
	}
}
