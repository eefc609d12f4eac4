/*
 * After the press delay, forces the root canvas back to the menu and keeps overlays displayed.
 */
using UnityEngine;
using UnityEngine.UI;
using MEC;
using DG.Tweening;

public class DelayButtonbackToMenu : UIButtonPressDelay {

    protected override void TMinusZero() {
        // The root object of the hierarchy must carry a UICanvasHandler.
        transform.root.GetComponent<UICanvasHandler>().ForceBackToMenu();
        KeepOverlaysDisplayed();
    }
}
