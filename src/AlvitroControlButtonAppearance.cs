/*
 * Slides a control button in from 1000 units left of its layout position and back out again. Start
 * leaves the button where it is. It plays MoveIn on its own only when
 * WonderSingleton<MenuManager>.Instance is null, and otherwise waits for an outside MoveIn call.
 */
using UnityEngine;
using DG.Tweening;

public class AlvitroControlButtonAppearance : MonoBehaviour {

    [SerializeField] private RectTransform buttonTransform;

    private Vector3 _savedLocalPosition;

    private const float XDistance = 1000.0f;
    private Vector3 moveInDir = Vector3.left;

    private void Start() {
        _savedLocalPosition = buttonTransform.localPosition;
        if (WonderSingleton<MenuManager>.Instance == null) {
            MoveIn();
        }
    }

    public void MoveIn() {
        DOTween.Kill(buttonTransform);
        buttonTransform.localPosition = _savedLocalPosition + moveInDir * XDistance;
        // The slide starts after a fixed 0.5-second delay and lasts 0.5 seconds.
        buttonTransform.DOLocalMove(_savedLocalPosition, 0.5f).SetEase(Ease.OutQuad, 0.5f).SetDelay(0.5f);
    }
    public void MoveOut() {
        DOTween.Kill(buttonTransform);
        buttonTransform.localPosition = _savedLocalPosition;
        buttonTransform.DOLocalMove(_savedLocalPosition + moveInDir * XDistance, 0.5f).SetEase(Ease.InQuad, 0.5f);
    }
}
