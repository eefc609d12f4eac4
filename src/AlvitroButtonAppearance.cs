/*
 * Slides a UI button between its layout position and a point 1000 units away along moveInDir, a
 * direction set in the Inspector. Start records the layout position and parks the button away, so
 * MoveIn and MoveOut depend on Start having run first.
 */
using UnityEngine;
using DG.Tweening;

public class AlvitroButtonAppearance : MonoBehaviour {

    [SerializeField] private RectTransform buttonTransform;

    private Vector3 savedLocalPosition;

    private float xDistance = 1000f;
    [SerializeField] private Vector3 moveInDir = Vector3.right;

    private void Start() {
        savedLocalPosition = buttonTransform.localPosition;
        buttonTransform.localPosition = savedLocalPosition + moveInDir * xDistance;
    }

    public void MoveIn(float _baseDelay) {
        // Killing running tweens first lets a new call interrupt a slide halfway.
        DOTween.Kill(buttonTransform);
        buttonTransform.localPosition = savedLocalPosition + moveInDir * xDistance;
        // With _baseDelay 0.2 the slide starts at 0.7 seconds and the button is in place at 1.2
        // seconds.
        buttonTransform.DOLocalMove(savedLocalPosition, 0.5f).SetEase(Ease.OutQuad, 0.5f).SetDelay(0.5f + _baseDelay);
    }
    public void MoveOut() {
        DOTween.Kill(buttonTransform);
        buttonTransform.localPosition = savedLocalPosition;
        buttonTransform.DOLocalMove(savedLocalPosition + moveInDir * xDistance, 0.5f).SetEase(Ease.InQuad, 0.5f);
    }
}
