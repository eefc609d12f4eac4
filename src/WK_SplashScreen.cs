/*
 * Plays a splash sequence: the fader image fades out over one second, the logos show for
 * logoDisplayDuration, the fader fades back in over one second, and then the scene named
 * FirstLevelName loads.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using UnityEngine.SceneManagement;

public class WK_SplashScreen : MonoBehaviour
{
    # region State

    [SerializeField] string FirstLevelName;
    [SerializeField] private float logoDisplayDuration = 2.0f;

    [SerializeField] private Image fader;

    Transform[] logos;

    #endregion

    # region Monobehaviour

    void Awake()
    {
        // Activated in Awake, before the sequence starts, so the screen begins covered.
        fader.gameObject.SetActive(true);
    }

    private void Start()
    {
        // start fader animation
        DOTween.Sequence()
            .Append(fader.DOFade(0, 1f))
            .AppendInterval(logoDisplayDuration)
            .Append(fader.DOFade(1, 1f))
            .AppendCallback(() =>
            {
                SceneManager.LoadScene(FirstLevelName);
            })
        ;
    }

    #endregion
}
