/*
 * A press-delay button that leaves the play screen and then opens the title screen through
 * MenuManager. It does this from the inherited TMinusZero hook or from ToTitleSCreen, and is
 * skipped when no MenuManager instance exists.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MEC;
using AlvitroSDK;
using MoreMountains.NiceVibrations;

public class DelayButtonToTitleScreen : UIButtonPressDelay {

    protected override void TMinusZero() {
        if (WonderSingleton<MenuManager>.Instance != null) {
            WonderSingleton<MenuManager>.Instance.FromPlayScreen();
            WonderSingleton<MenuManager>.Instance.ToTitleScreen();
        }
    }

    public void ToTitleSCreen() {
        if (WonderSingleton<MenuManager>.Instance != null) {
            WonderSingleton<MenuManager>.Instance.FromPlayScreen();
            WonderSingleton<MenuManager>.Instance.ToTitleScreen();
        }
    }

}
