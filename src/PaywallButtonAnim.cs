using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Pushes the top layer down by pushRange and springs it back, with a click sound.
/// </summary>
public class PaywallButtonAnim : MonoBehaviour 
{
    public Image topLayer;

    public float pushRange;

    public void PressAnim()
    {
        // Completing earlier tweens first keeps rapid taps from drifting the rest position lower
        // each time; the tweens run on the rect transform.
        topLayer.rectTransform.DOComplete();

        if (topLayer.GetComponent<InitialRectVals>())
        {
            topLayer.GetComponent<InitialRectVals>().ResetPosition();
        }

        // Example: start y 10 and pushRange 6 moves to 4 in 0.2 s, then back to 10.
        float startVal = topLayer.rectTransform.anchoredPosition.y;

        topLayer.rectTransform.DOAnchorPosY(startVal - pushRange, 0.2f).SetEase(Ease.OutBack).OnComplete(()=> 
            {
                topLayer.rectTransform.DOAnchorPosY(startVal, 0.2f);
            }
        ).OnStart(()=>
            {
                WonderSingleton<WK_Sounds_Menu>.Instance.Play(WK_Sounds_Menu.Menu.StartClick);
            }
        );
    }
}
