/*
 * Keeps a lock object on a level button in step with AlvitroHelper.IsPremiumAccount when the
 * button is full-version-only, and hides the lock otherwise. Start sets the first state and starts
 * a once-per-second poll. OnClick plays a menu sound and calls AlvitroHelper.Auth only while the
 * lock is visible.
 */
using UnityEngine;
using AlvitroSDK;

public class LevelSelectionButton : MonoBehaviour
{
    [SerializeField]
    private bool fullVersionOnly;
    [SerializeField]
    private GameObject iapLockGameobject;

    private bool applicationQuitting = false;

    private bool isPremium;

    void Start ()
    {
        if (fullVersionOnly)
        {
            isPremium = AlvitroHelper.IsPremiumAccount;
            if (isPremium)
            {
                iapLockGameobject.SetActive(false);
            }
            else
            {
                iapLockGameobject.SetActive(true);
            }

            // Polling starts after one second and repeats every second. It only starts for
            // full-version-only buttons.
            InvokeRepeating("UpdateLock", 1f, 1f);
        }
        else
        {
            iapLockGameobject.SetActive(false);
        }
    }

    void UpdateLock()
    {
        bool isPremiumNow = AlvitroHelper.IsPremiumAccount;
        // The lock object is touched only when the flag has changed since the last check.
        if (isPremiumNow !=  isPremium)
        {
            isPremium = isPremiumNow;
            if (isPremium)
            {
                iapLockGameobject.SetActive(false);
            }
            else
            {
                iapLockGameobject.SetActive(true);
            }
        }
    }

    public void OnClick()
    {
        if (WK_Sounds_Menu.Instance != null)
        {
            WK_Sounds_Menu.Instance.Play(WK_Sounds_Menu.Menu.LevelClick);
        }

        if (iapLockGameobject.activeSelf)
        {
            AlvitroHelper.Auth();
        }
    }

    void OnApplicationQuit()
    {
        applicationQuitting = true;
    }
}
