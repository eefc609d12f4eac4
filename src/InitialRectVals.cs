/*
 * Captures a UI element's local scale, anchored position, world rotation and rect size in Awake or
 * on UpdateValues, and restores them on demand. Callers reset an element this way before animating
 * it.
 */
using UnityEngine;

public class InitialRectVals : MonoBehaviour 
{
    RectTransform myRT;

    Vector3 scale;
    Vector3 pos;
    Quaternion rot;
    Rect rect;

	void Awake()
    {
        SetValues();
    }

    void SetValues()
    {
        myRT = GetComponent<RectTransform>();

        scale = myRT.localScale;
        pos = myRT.anchoredPosition;
        rot = myRT.rotation;
        rect = myRT.rect;
    }

    public void UpdateValues()
    {
        SetValues();
    }

    public void ResetElement()
    {
        myRT = GetComponent<RectTransform>();

        myRT.localScale = scale;
        myRT.anchoredPosition = pos;
        myRT.rotation = rot;
        // sizeDelta equals the rect size only when the min and max anchors coincide, so this
        // restores the captured size for such elements.
        myRT.sizeDelta = new Vector2(rect.width, rect.height);
    }

    /// <summary>
    /// The single resets use the myRT cached by SetValues, so they need Awake to have run.
    /// </summary>
    public void ResetPosition()
    {
        myRT.anchoredPosition = pos;
    }

    public void ResetRotation()
    {
        myRT.rotation = rot;
    }

    public void ResetScale()
    {
        myRT.localScale = scale;
    }

    public void ResetRect()
    {
        myRT.sizeDelta = new Vector2(rect.width, rect.height);
    }

    public Vector3 EulerStartRot()
    {
        return rot.eulerAngles;
    }

    public Vector3 StartPos()
    {
        return pos;
    }

    public Vector3 StartScale()
    {
        return scale;
    }
}
