/*
 * A press-delay button that leaves the play screen and then opens the parent gate through
 * MenuManager. It does this when the inherited TMinusZero hook runs or when ToParentGate is called
 * directly, and does nothing when no MenuManager instance exists.
 */
using AlvitroSDK;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MEC;

public class DelayButtonToParentgate : UIButtonPressDelay {
    

    protected override void TMinusZero() {
        if (WonderSingleton<MenuManager>.Instance != null) {
            WonderSingleton<MenuManager>.Instance.FromPlayScreen();
            WonderSingleton<MenuManager>.Instance.ToParentGate();
        }
    }

    public void ToParentGate() {
        if (WonderSingleton<MenuManager>.Instance != null) {
            WonderSingleton<MenuManager>.Instance.FromPlayScreen();
            WonderSingleton<MenuManager>.Instance.ToParentGate();
        }
    }

}
