/*
 * Base component that turns touches on this object, and left clicks when mouse support is on, into
 * ActionOnTap, ActionOnTouchSwipe and ActionOnTouchEnd calls for subclasses. Subclasses set flags
 * through the Activate methods and SetCamSourceType in Awake. Start then builds a multicast
 * delegate from those flags, always including the end check, and Update runs it each frame.
 * RayCheck decides hits by casting from the chosen scene camera against a dedicated layer. Tap and
 * end share fingerID, which holds the tracked finger, 1 for the mouse, or -1 for none. Swipes
 * track every finger separately in touchInfos.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchBehaviour : MonoBehaviour
{
    private delegate void TouchCheck();
    /// <summary>
    /// Built once in Start, so flags set after Start has run are not picked up.
    /// </summary>
    private TouchCheck CheckForTouches;

    private int fingerID = -1;
    public int FingerID { get { return fingerID; } }

    private CamSourceType camSource;

    private bool tapCheck;
    private bool stayCheck;

    private bool swipeCheck;
    private bool swipeTouching;

    /// <summary>
    /// Per-finger swipe state. _swipeTouching is true while that finger is over the object, so a
    /// swipe fires only when it changes from off to on.
    /// </summary>
    public struct TouchInfo
    {
        public int fingerID;
        public bool _swipeTouching;

        public TouchInfo(int newID, bool newSwipe)
        {
            fingerID = newID;
            _swipeTouching = newSwipe;
        }
    }

    List<TouchInfo> touchInfos = new List<TouchInfo>();

    protected virtual void Awake()
    {
       
    }

    /// <summary>
    /// Runs after Awake, so the flags set by a subclass's Awake are already in place here.
    /// </summary>
    protected virtual void Start()
    {
        if (tapCheck)
        {
            CheckForTouches += TouchingTap;
        }

        if (swipeCheck)
        {
            CheckForTouches += TouchingSwipe;
        }

        CheckForTouches += TouchingEnd;

    }

    void Update()
    {
        if (CheckForTouches != null)
        {
            CheckForTouches();
        }
    }

    void TouchingTap()
    {
        if (Input.touchCount > 0)
        {
            // Only one finger is tracked at a time. Until TouchingEnd resets fingerID to -1, new
            // taps from touches are ignored.
            if (fingerID == -1)
            {
                // The first Began touch that hits this object wins. The return also skips the
                // mouse check for this frame.
                foreach (Touch touch in Input.touches)
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        if (RayCheck(touch))
                        {
                            fingerID = touch.fingerId;
                            ActionOnTap();
                            return;
                        }
                    }
                }
            }
        }
        if (WK_Helper.Instance.IsMouseSupportEnabled())
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (RayCheck(new Touch() { position = Input.mousePosition }))
                {
                    ActionOnTap();
                    // The value 1 marks the mouse as the tracked pointer, so TouchingEnd can match
                    // the button release.
                    fingerID = 1;
                }
            }
        }
    }

    /// <summary>
    /// Linear search that returns the list position of the finger's entry, or -1 when the finger
    /// has no entry.
    /// </summary>
    int IndexOfTouchInfo(int _fingerID)
    {
        int index = -1;
        foreach (TouchInfo t in touchInfos)
        {
            index = index + 1;
            if (t.fingerID == _fingerID)
            {
                return index;
            }
        }

        return -1;
    }

    void TouchingSwipe()
    {
        if (Input.touchCount > 0)
        {
            // Example: a finger that begins off the object gets an entry with false. Once it moves
            // onto the object the swipe fires and the flag turns true, and leaving sets it false
            // again, so each re-entry fires once. A finger that begins on the object starts true
            // and fires nothing until it has left and come back.
            foreach (Touch touch in Input.touches)
            {
                int touchInfoIndex = IndexOfTouchInfo(touch.fingerId);

                if (touchInfoIndex >= 0)
                {
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        // Fingers are removed when they end or the system cancels them.
                        touchInfos.RemoveAt(touchInfoIndex);
                    }
                    else if (touch.phase == TouchPhase.Moved && !RayCheck(touch) && touchInfos[touchInfoIndex]._swipeTouching)
                    {
                        TouchInfo newTouchInfo = touchInfos[touchInfoIndex];
                        newTouchInfo._swipeTouching = false;
                        touchInfos[touchInfoIndex] = newTouchInfo;
                    }
                    else if (touch.phase == TouchPhase.Moved && RayCheck(touch))
                    {
                        if (!touchInfos[touchInfoIndex]._swipeTouching)
                        {
                            ActionOnTouchSwipe();
                            TouchInfo newTouchInfo = touchInfos[touchInfoIndex];
                            newTouchInfo._swipeTouching = true;
                            touchInfos[touchInfoIndex] = newTouchInfo;
                        }
                    }
                }
                else
                {
                    // Fingers are registered only in their Began phase. A finger already down
                    // before that never gets an entry and never triggers a swipe.
                    if (touch.phase == TouchPhase.Began && RayCheck(touch))
                    {
                        touchInfos.Add(new TouchInfo(touch.fingerId, true));
                    }
                    else if (touch.phase == TouchPhase.Began && !RayCheck(touch))
                    {
                        touchInfos.Add(new TouchInfo(touch.fingerId, false));
                    }
                }
            }
        }

    }

    void TouchingEnd()
    {
        // Only the tracked finger ends a touch; other fingers lifting do not call
        // ActionOnTouchEnd.
        if (Input.touchCount > 0)
        {
            if (fingerID != -1)
            {
                foreach (Touch touch in Input.touches)
                {
                    if (touch.fingerId == fingerID)
                    {
                        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                        {
                            ActionOnTouchEnd();
                            fingerID = -1;
                            swipeTouching = false;
                            return;
                        }
                    }
                }
            }
        }
        // The mouse release is checked even when there are no touches, and it ends only a press
        // marked with fingerID 1.
        if (WK_Helper.Instance.IsMouseSupportEnabled())
        {
            if (Input.GetMouseButtonUp(0))
            {
                if (fingerID == 1)
                {
                    ActionOnTouchEnd();
                    fingerID = -1;
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the closest hit within 100 units on the camera's raycast layer is one of
    /// these: a box or mesh collider on this object, one on a direct child, or a mesh collider
    /// anywhere in the hierarchy when this object is its root. A nearer collider on the same layer
    /// blocks the object. With no PuzzleSceneManager the result is false.
    /// </summary>
    public bool RayCheck(Touch touch)
    {
        if (PuzzleSceneManager.Instance != null)
        {
            Ray ray = new Ray(Vector3.zero, Vector3.up);
            RaycastHit hitPoint;
            // Stays 0 when camSource is neither type, so the raycast below includes no layers and
            // returns false.
            int layerMask = 0;

            if (camSource == CamSourceType.perspective)
            {
                layerMask = 1 << LayerMask.NameToLayer("RaycastPerspective");
                ray = PuzzleSceneManager.Instance.PerspectiveCam.ScreenPointToRay(touch.position);
            }

            if (camSource == CamSourceType.orthographic)
            {
                layerMask = 1 << LayerMask.NameToLayer("RaycastOrthographic");
                ray = PuzzleSceneManager.Instance.OrthoCam.ScreenPointToRay(touch.position);
            }

            if (Physics.Raycast(ray.origin, ray.direction, out hitPoint, 100, layerMask))
            {
                if (hitPoint.collider is BoxCollider && hitPoint.collider.gameObject.GetInstanceID() == this.gameObject.GetInstanceID())
                {
                    Debug.DrawLine(ray.origin, hitPoint.point, Color.red);
                    return true;
                }
                else if (hitPoint.collider is BoxCollider && hitPoint.collider.gameObject.transform.parent != null && hitPoint.collider.gameObject.transform.parent.gameObject.GetInstanceID() == this.gameObject.GetInstanceID())
                {
                    Debug.DrawLine(ray.origin, hitPoint.point, Color.red);
                    return true;
                }
                else if (hitPoint.collider is MeshCollider && hitPoint.collider.gameObject.GetInstanceID() == this.gameObject.GetInstanceID())
                {
                    Debug.DrawLine(ray.origin, hitPoint.point, Color.red);
                    return true;
                }
                else if (hitPoint.collider is MeshCollider && hitPoint.collider.gameObject.transform.parent != null && hitPoint.collider.gameObject.transform.parent.gameObject.GetInstanceID() == this.gameObject.GetInstanceID())
                {
                    Debug.DrawLine(ray.origin, hitPoint.point, Color.red);
                    return true;
                }
                else if (hitPoint.collider is MeshCollider && hitPoint.collider.transform.root.gameObject.GetInstanceID() == this.gameObject.GetInstanceID())
                {
                    Debug.DrawLine(ray.origin, hitPoint.point, Color.red);
                    return true;
                }
            }
        }
        return false;
    }

    public void ActivateTapCheck()
    {
        tapCheck = true;
    }

    public void ActivateStayCheck()
    {
        stayCheck = true;
    }

    public void ActivateSwipeCheck()
    {
        swipeCheck = true;
    }

    public void SetCamSourceType(CamSourceType type)
    {
        camSource = type;
    }

    protected virtual void ActionOnTap()
    {
        
    }
    protected virtual  void ActionOnTouchEnd()
    {
        
    }
    protected virtual void ActionOnTouchSwipe()
    { 
        
    }

    /// <summary>
    /// Returns a Touch with fingerId -1 as the not-found value, both when there are no touches and
    /// when none match.
    /// </summary>
    public Touch GetTouchByFingerID(int _fingerID)
    {
        if (Input.touchCount > 0)
        {
            foreach (Touch t in Input.touches)
            {
                if (t.fingerId == _fingerID)
                {
                    return t;
                }
            }
        }else
        {
            // With no touches, the requested finger is not found either.
            return new Touch() { fingerId = -1 };
        }

        return new Touch() { fingerId = -1 };
    }
    
    public Touch GetMyTouch()
    {
        // With mouse support on, the mouse position is returned even while fingers are down.
        if (WK_Helper.Instance.IsMouseSupportEnabled())
        {
            return new Touch() { position = Input.mousePosition };
        }


        // With a single touch, that touch is returned without checking fingerID. With several, the
        // tracked finger is preferred and the first touch is the fallback.
        if (Input.touchCount > 1)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.fingerId == fingerID)
                {
                    return touch;
                }
            }
        }
        // With no touches, no finger is found (fingerId -1).
        return Input.touchCount > 0 ? Input.GetTouch(0) : new Touch() { fingerId = -1 };

    }

    /// <summary>
    /// The Raycast result is ignored. On a miss the returned hit has a null collider, which callers
    /// can test.
    /// </summary>
    public RaycastHit Ortho_TouchRayHit(Touch touch)
    {
        RaycastHit hitPoint;

        Ray ray = PuzzleSceneManager.Instance.OrthoCam.ScreenPointToRay(touch.position);

        Physics.Raycast(ray, out hitPoint, 100, 1 << LayerMask.NameToLayer("RaycastOrthographic"));

        return hitPoint;
    }

    /// <summary>
    /// Same as Ortho_TouchRayHit, but it uses the perspective camera and its raycast layer.
    /// </summary>
    public RaycastHit Persp_TouchRayHit(Touch touch)
    {
        RaycastHit hitPoint;

        Ray ray = PuzzleSceneManager.Instance.PerspectiveCam.ScreenPointToRay(touch.position);

        Physics.Raycast(ray, out hitPoint, 100, 1 << LayerMask.NameToLayer("RaycastPerspective"));

        return hitPoint;
    }

}
