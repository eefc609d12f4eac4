/*
 * Lays out the puzzle scene for the device's screen shape. Init places this object, sorts the
 * screen into one of four aspect groups, and has CacheCurrentData copy that group's inspector
 * values into working fields. SetData then applies those values to the drag element drawer, its
 * left and right parts, both cameras, and the element factory's scale adjustments. Each group has
 * its own serialized set, so all four must be filled in for every device to get a layout, and
 * nothing in this class calls Init, so its caller decides when the layout is applied.
 */
using UnityEngine;

public class SceneArranger : MonoBehaviour
{
    /// <summary>
    /// Overwritten by Init before it is read, so the inspector value does not affect the layout.
    /// </summary>
    [SerializeField]
    private Aspects aspect;

    /// <summary>
    /// Used when the long side divided by the short side is at least 1.8.
    /// </summary>
    [Header("iPhoneX - 18:9")]
    [SerializeField]
    private float ipX_leftPos;
    [SerializeField]
    private float ipX_rightPos;
    [SerializeField]
    private float ipX_yPos;
    /// <summary>
    /// These are marker transforms whose world position and rotation are copied onto the real
    /// cameras; they must be assigned for the chosen group, or SetData throws.
    /// </summary>
    [SerializeField]
    private Transform ipX_perspCamTrans;
    [SerializeField]
    private Transform ipX_orthoCamTrans;
    [SerializeField]
    private Transform ipX_templateParentPos;
    [SerializeField]
    private float ipX_perspCamFOV;
    [SerializeField]
    private float ipX_orthoCamSize;
    [SerializeField]
    private float ipX_stageElementsAdjust;
    [SerializeField]
    private float ipX_dragElementsAdjust;
    [SerializeField]
    private float ipX_UI_backButtonPosX;

    /// <summary>
    /// Used when the ratio is above 1.7 and below 1.8.
    /// </summary>
    [Header("16:9")]
    [SerializeField]
    private float hd_leftPos;
    [SerializeField]
    private float hd_rightPos;
    [SerializeField]
    private float hd_yPos;
    [SerializeField]
    private Transform hd_perspCamTrans;
    [SerializeField]
    private Transform hd_orthoCamTrans;
    [SerializeField]
    private Transform hd_templateParentPos;
    [SerializeField]
    private float hd_perspCamFOV;
    [SerializeField]
    private float hd_orthoCamSize;
    [SerializeField]
    private float hd_stageElementsAdjust;
    [SerializeField]
    private float hd_dragElementsAdjust;
    [SerializeField]
    private float hd_UI_backButtonPosX;

    /// <summary>
    /// Used when the ratio is at least 1.5 and below 1.7.
    /// </summary>
    [Header("16:10")]
    [SerializeField]
    private float hdh_leftPos;
    [SerializeField]
    private float hdh_rightPos;
    [SerializeField]
    private float hdh_yPos;
    [SerializeField]
    private Transform hdh_perspCamTrans;
    [SerializeField]
    private Transform hdh_orthoCamTrans;
    [SerializeField]
    private Transform hdh_templateParentPos;
    [SerializeField]
    private float hdh_perspCamFOV;
    [SerializeField]
    private float hdh_orthoCamSize;
    [SerializeField]
    private float hdh_stageElementsAdjust;
    [SerializeField]
    private float hdh_dragElementsAdjust;
    [SerializeField]
    private float hdh_UI_backButtonPosX;

    /// <summary>
    /// Used for every remaining ratio, for example 4:3 screens at about 1.33.
    /// </summary>
    [Header("4:3")]
    [SerializeField]
    private float t_leftPos;
    [SerializeField]
    private float t_rightPos;
    [SerializeField]
    private float t_yPos;
    [SerializeField]
    private Transform t_perspCamTrans;
    [SerializeField]
    private Transform t_orthoCamTrans;
    [SerializeField]
    private Transform t_templateParentPos;
    [SerializeField]
    private float t_perspCamFOV;
    [SerializeField]
    private float t_orthoCamSize;
    [SerializeField]
    private float t_stageElementsAdjust;
    [SerializeField]
    private float t_dragElementsAdjust;
    [SerializeField]
    private float t_UI_backButtonPosX;

    /// <summary>
    /// Working values for the chosen group, filled by CacheCurrentData and read by SetData.
    /// </summary>
    private float leftPos;
    private float rightPos;
    private float yPos;
    private Transform perspCamTrans;
    private Transform orthoCamTrans;
    private float perspCamFOV;
    private float orthoCamSize;
    private float stageElementsAdjust;
    private float dragElementsAdjust;
    private float UI_backButtonPosX;



    public void Init()
    {
        // Resets this object's own world position before the layout is applied.
        transform.position = new Vector3(0, 2.785f, 0);


        Resolution cur = Screen.currentResolution;
        // Dividing the longer side by the shorter makes the ratio independent of orientation:
        // 1920x1080 and 1080x1920 both give about 1.78.
        float screenRatio = (float)Mathf.Max(cur.width, cur.height) / (float)Mathf.Min(cur.width, cur.height);



        // Examples: 2436x1125 gives about 2.17 and picks 18:9, 1920x1080 gives about 1.78 and
        // picks 16:9, 2560x1600 gives exactly 1.6 and picks 16:10, and 2048x1536 gives about 1.33
        // and falls to 4:3.
        if (screenRatio >= 1.8)
        {
            aspect = Aspects._189;
        }
        else if (screenRatio > 1.7 && screenRatio < 1.8)
        {
            aspect = Aspects._169;         
        }
        else if (screenRatio >= 1.5f && screenRatio < 1.7)
        {
            aspect = Aspects._1610;
        }
        else
        {
            aspect = Aspects._43;
        }

        Debug.Log("Current Screen Resolution: " + cur.width + "px * " + cur.height + "px");
        Debug.Log(screenRatio);
        Debug.Log("Selecting: " + aspect);

        // CacheCurrentData must run first, because SetData reads only the working fields it fills.
        CacheCurrentData();
        SetData();
    }



    void CacheCurrentData()
    {
        // Every value Init assigns has a case; 16:10 reads the hdh fields and 16:9 reads the hd
        // fields.
        switch (aspect)
        {
            case Aspects._189:
                leftPos = ipX_leftPos;
                rightPos = ipX_rightPos;
                yPos = ipX_yPos;
                perspCamTrans = ipX_perspCamTrans;
                orthoCamTrans = ipX_orthoCamTrans;
                perspCamFOV = ipX_perspCamFOV;
                orthoCamSize = ipX_orthoCamSize;
                stageElementsAdjust = ipX_stageElementsAdjust;
                dragElementsAdjust = ipX_dragElementsAdjust;
                UI_backButtonPosX = ipX_UI_backButtonPosX;
                break;
           
            case Aspects._1610:
                leftPos = hdh_leftPos;
                rightPos = hdh_rightPos;
                yPos = hdh_yPos;
                perspCamTrans = hdh_perspCamTrans;
                orthoCamTrans = hdh_orthoCamTrans;
                perspCamFOV = hdh_perspCamFOV;
                orthoCamSize = hdh_orthoCamSize;
                stageElementsAdjust = hdh_stageElementsAdjust;
                dragElementsAdjust = hdh_dragElementsAdjust;
                UI_backButtonPosX = hdh_UI_backButtonPosX;
                break;
            case Aspects._169:
                leftPos = hd_leftPos;
                rightPos = hd_rightPos;
                yPos = hd_yPos;
                perspCamTrans = hd_perspCamTrans;
                orthoCamTrans = hd_orthoCamTrans;
                perspCamFOV = hd_perspCamFOV;
                orthoCamSize = hd_orthoCamSize;
                stageElementsAdjust = hd_stageElementsAdjust;
                dragElementsAdjust = hd_dragElementsAdjust;
                UI_backButtonPosX = hd_UI_backButtonPosX;
                break;
            case Aspects._43:
                leftPos = t_leftPos;
                rightPos = t_rightPos;
                yPos = t_yPos;
                perspCamTrans = t_perspCamTrans;
                orthoCamTrans = t_orthoCamTrans;
                perspCamFOV = t_perspCamFOV;
                orthoCamSize = t_orthoCamSize;
                stageElementsAdjust = t_stageElementsAdjust;
                dragElementsAdjust = t_dragElementsAdjust;
                UI_backButtonPosX = t_UI_backButtonPosX;
                break;
        }
    }

    void SetData()
    {
        GameObject dragElementDrawer = PuzzleSceneManager.Instance.DragElementDrawer.gameObject;
        GameObject dragDrawerLeft = dragElementDrawer.GetComponent<PuzzleElementDrawer>().Left;
        GameObject dragDrawerRight = dragElementDrawer.GetComponent<PuzzleElementDrawer>().Right;
        GameObject perspectiveCam = PuzzleSceneManager.Instance.PerspectiveCam.gameObject;
        GameObject orthoCam = PuzzleSceneManager.Instance.OrthoCam.gameObject;

        Camera persCamCmpt = perspectiveCam.GetComponent<Camera>();
        Camera orthoCamCmpt = orthoCam.GetComponent<Camera>();

        PuzzleElementFactory factory = PuzzleElementFactory.Instance;

        // Vector3 is a value type, so each position is read, one component is changed, and the
        // result is written back; the drawer keeps its x and z, and the left and right parts keep
        // their y and z.
        Vector3 dragElementPos = dragElementDrawer.transform.localPosition;
        dragElementPos.y = yPos;
        dragElementDrawer.transform.localPosition = dragElementPos;

        Vector3 dragLeftPos = dragDrawerLeft.transform.localPosition;
        dragLeftPos.x = leftPos;
        dragDrawerLeft.transform.localPosition = dragLeftPos;

        Vector3 dragRightPos = dragDrawerRight.transform.localPosition;
        dragRightPos.x = rightPos;
        dragDrawerRight.transform.localPosition = dragRightPos;

        // The cameras take the markers' world position and rotation, not their local values.
        perspectiveCam.transform.position = perspCamTrans.transform.position;
        perspectiveCam.transform.rotation = perspCamTrans.transform.rotation;

        orthoCam.transform.position = orthoCamTrans.transform.position;
        orthoCam.transform.rotation = orthoCamTrans.transform.rotation;

        persCamCmpt.fieldOfView = perspCamFOV;
        orthoCamCmpt.orthographicSize = orthoCamSize;

        factory.StageScaleAdjustment = stageElementsAdjust;
        factory.DragScaleAdjustment = dragElementsAdjust;
    }



}
