/*
 * Shows a localized button that slides in from off-screen when the device is online. A tap plays a
 * press animation and then opens a parental gate leading to a web page. Start picks the active
 * visual set, hides it 1000 units back along the move direction and slides it in; MoveIn and
 * MoveOut animate between that hidden point and the stored rest position. The isBlocked flag,
 * shared by OnClick, MoveIn and MoveOut, stops a second tap from acting while a press is still
 * animating.
 */
using DG.Tweening;
using UnityEngine;

public class WK_HelpButton : MonoBehaviour
{
    #region Variables

    [SerializeField] private Transform visuals2D;
    [SerializeField] private Transform visuals3D;
    [SerializeField] private Vector3 moveInDirection;
    private Transform activeVisuals;
    private Vector3 initialLocalPosition;

    private bool isBlocked;

    #endregion

    #region MonoBehaviour Methods

    private void Start()
    {
        // The 2D visuals are used whenever they are active in the hierarchy; otherwise the 3D set
        // is used.
        if (visuals2D.gameObject.activeInHierarchy)
        {
            activeVisuals = visuals2D;
        }
        else
        {
            activeVisuals = visuals3D;
        }
        
        // Normalizing makes the offset exactly 1000 units whatever the inspector length, so (0, 5,
        // 0) becomes (0, 1, 0) and the button starts 1000 units below its rest.
        moveInDirection = moveInDirection.normalized;
        initialLocalPosition = activeVisuals.localPosition;
        activeVisuals.localPosition = activeVisuals.localPosition + (moveInDirection * -1000);

        if (WonderSingletonLazy<WK_Helper>.Instance.IsiPhoneX())
        {
        }

        var texts = GetComponentsInChildren<TextMesh>();
        foreach (var t in texts)
        {
            // Every text child, mesh or UI, gets the same translated caption.
            t.text = TextLocalization.GetText("screen.start.item.for_parents");
        }

        var uiTexts = GetComponentsInChildren<UnityEngine.UI.Text>();
        foreach (var t in uiTexts)
        {
            t.text = TextLocalization.GetText("screen.start.item.for_parents");
        }

        MoveIn();
    }

    #endregion

    #region Private Methods

    private void PlayOnTouchSound()
    {
        if (WonderSingleton<WK_Sounds_Menu>.Instance != null)
        {
            WonderSingleton<WK_Sounds_Menu>.Instance.Play(WK_Sounds_Menu.Menu.GroundTock);
        }
    }

    #endregion

    #region Except

    public void OnClick()
    {
        if (isBlocked)
        {
            return;
        }

        isBlocked = true;

        // A negative punch briefly squeezes the visuals, and the follow-up work runs only once the
        // punch completes.
        activeVisuals.DOPunchScale(new Vector3(-0.1f, -0.1f, -0.1f), 0.2f, 2, 4)
            .SetDelay(0.05f)
            .SetUpdate(UpdateType.Fixed)
            .OnComplete(() =>
        {
            if (WonderSingletonLazy<WK_Helper>.Instance.IsInternetConnectionAvailable())
            {
                // The lambda passed here picks the page by language code, German or otherwise,
                // appends the remote call parameters and the web view flags, and opens the result
                // in the web view.
                WKParentalGate.Show(ChildProtectionSettings.CP_REMOTE_FOR_PARENTS, "Canvas", () =>
                {
                    InvokeOnHide();

                    var url = "";
                    if (WonderSingletonLazy<WK_Helper>.Instance.GetLanguageCode() == "de")
                    {
                        url = "https://ralrenix.s3-us-west-1.amazonaws.com/knowledgeguard/de/getapp_"+KGConstants.VERSION+".html";
                    }
                    else
                    {
                        url = "https://ralrenix.s3-us-west-1.amazonaws.com/knowledgeguard/eng/getapp_"+KGConstants.VERSION+".html";
                    }

                    url += WonderSingletonLazy<WK_Helper>.Instance.GetRemoteWebcallParameters() + "&showtoolbar=true&uniwebviewcallback=true";

                    WonderSingletonLazy<WK_WebView>.Instance.ShowWebview(url,null);
                },
               InvokeOnHide);
            }
            // The button unblocks when the punch ends, whether or not the gate was shown.
            isBlocked = false;
        });
        // The touch sound plays at the tap, before the punch finishes.
        PlayOnTouchSound();
    }

    private void InvokeOnHide()
    {
    }

    public void MoveIn()
    {
        // While offline, the button stays off-screen.
        if (!WonderSingletonLazy<WK_Helper>.Instance.IsInternetConnectionAvailable())
        {
            return;
        }
        if (DOTween.IsTweening(activeVisuals))
            activeVisuals.DOKill();
        // A killed press punch never completes, so its block is lifted here.
        isBlocked = false;

        activeVisuals.DOLocalMove(initialLocalPosition, 0.5f).SetEase(Ease.OutQuart,0.5f);
    }

    public void MoveOut()
    {
        if (DOTween.IsTweening(activeVisuals))
            activeVisuals.DOKill();
        isBlocked = false;

        // Returns to the same hidden point that Start used, without the connectivity check that
        // MoveIn makes.
        activeVisuals.DOLocalMove(initialLocalPosition + (moveInDirection * -1000), 0.5f).SetEase(Ease.InQuint,0.5f);
    }

    #endregion
}
