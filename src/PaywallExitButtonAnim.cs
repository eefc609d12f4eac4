/*
 * Animates a close button made of two background layers and two X parts. PressAnim grows both
 * backgrounds by scaleValGrow and shrinks each X part by scaleValShrink over half a second.
 * ReleaseAnim plays the same targets with From, so the layers jump to the pressed sizes and ease
 * back. Both first call ResetVals, so each animation starts from the rest state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PaywallExitButtonAnim : MonoBehaviour 
{
    public Image backgroundLayer;
    public Image backgroundLayerRed;
    public Image xPartLayerOne;
    public Image xPartLayerTwo;

    /// <summary>
    /// Start scales captured in Awake. The animations multiply these rather than the current scale,
    /// so a press during a running tween still aims at the same size.
    /// </summary>
    private Vector3 initScale_bgLayer;
    private Vector3 initScale_bgLayerRed;
    private Vector3 initScale_xOne;
    private Vector3 initScale_xTwo;

    private float duration = 0.5f;

    public float scaleValGrow;
    public float scaleValShrink;

    void Awake()
    {
        // The early return happens only when all four images are missing.
        if (backgroundLayer == null &&
            backgroundLayerRed == null &&
            xPartLayerOne == null &&
            xPartLayerTwo == null)
        {
            return;
        }

        initScale_bgLayer = backgroundLayer.rectTransform.localScale;
        // initScale_bgLayerRed reads from backgroundLayer, not backgroundLayerRed.
        initScale_bgLayerRed = backgroundLayer.rectTransform.localScale;
        initScale_xOne = xPartLayerOne.rectTransform.localScale;
        initScale_xTwo = xPartLayerTwo.rectTransform.localScale;
    }

    public void PressAnim()
    {
        if (backgroundLayer == null &&
            backgroundLayerRed == null &&
            xPartLayerOne == null &&
            xPartLayerTwo == null)
        {
            return;
        }

        ResetVals();

        // Both background layers use the background layer's start scale; each X part shrinks from
        // its own.
        backgroundLayer.rectTransform.DOScale(initScale_bgLayer * scaleValGrow, duration).SetEase(Ease.OutBack);
        backgroundLayerRed.rectTransform.DOScale(initScale_bgLayer * scaleValGrow, duration).SetEase(Ease.OutBack);

        // Example: an X part of scale 0.5 and scaleValShrink 0.8 ends at 0.4.
        xPartLayerOne.rectTransform.DOScale(initScale_xOne * scaleValShrink, duration).SetEase(Ease.OutBack);
        xPartLayerTwo.rectTransform.DOScale(initScale_xTwo * scaleValShrink, duration).SetEase(Ease.OutBack);
    }

    public void ReleaseAnim()
    {
        if (backgroundLayer == null &&
            backgroundLayerRed == null &&
            xPartLayerOne == null &&
            xPartLayerTwo == null)
        {
            return;
        }

        ResetVals();

        // Example: with a background of scale 1 and scaleValGrow 1.2, the release sets it to 1.2
        // and eases it down to the value it had after ResetVals.
        backgroundLayer.rectTransform.DOScale(initScale_bgLayer * scaleValGrow, duration).SetEase(Ease.OutBack).From();
        backgroundLayerRed.rectTransform.DOScale(initScale_bgLayer * scaleValGrow, duration).SetEase(Ease.OutBack).From();

        xPartLayerOne.rectTransform.DOScale(initScale_xOne * scaleValShrink, duration).SetEase(Ease.OutBack).From();
        xPartLayerTwo.rectTransform.DOScale(initScale_xTwo * scaleValShrink, duration).SetEase(Ease.OutBack).From();
    }

    private void ResetVals()
    {
        // DOComplete ends any running press or release tween at its end value, so the tween no
        // longer writes the scale after the reset. A layer without InitialRectVals keeps that end
        // value as its starting point.
        backgroundLayer.rectTransform.DOComplete(); 
        if (backgroundLayer.GetComponent<InitialRectVals>())
            backgroundLayer.GetComponent<InitialRectVals>().ResetElement ();

        backgroundLayerRed.rectTransform.DOComplete();
        if (backgroundLayerRed.GetComponent<InitialRectVals>())
            backgroundLayerRed.GetComponent<InitialRectVals>().ResetElement ();
        
        xPartLayerOne.rectTransform.DOComplete();
        if (xPartLayerOne.GetComponent<InitialRectVals>())
            xPartLayerOne.GetComponent<InitialRectVals>().ResetElement ();

        xPartLayerTwo.rectTransform.DOComplete();
        if (xPartLayerTwo.GetComponent<InitialRectVals>())
            xPartLayerTwo.GetComponent<InitialRectVals>().ResetElement ();
    }
}
