/*
 * Shifts the object's local position once in Awake by an offset picked from the screen's aspect
 * ratio. It then refreshes any InitialRectVals, so later resets return to the shifted spot.
 */
using UnityEngine;

public class PositionAdjustment : MonoBehaviour 
{
    enum Aspects
    {
        _18_9,
        _16_10,
        _16_9,
        _4_3
    }

    Aspects aspect;

    [Header("iPhoneX - 18:9")]
	[SerializeField]
	Vector3 iPhoneX_Adjustment;

    [Header("16:9")]
	[SerializeField]
	Vector3 _16_9_Adjustment;

    [Header("16:10")]
	[SerializeField]
	Vector3 _16_10_Adjustment;

    [Header("4:3")]
	[SerializeField]
	Vector3 _4_3_Adjustment;

	void Awake () 
    {
        SetAspectRatio();

		Vector3 adjustment = Vector3.zero;

		switch (aspect) {
		case Aspects._18_9:
            adjustment = iPhoneX_Adjustment;
			break;
        case Aspects._16_10:
            adjustment = _16_10_Adjustment;
            break;
        case Aspects._16_9:
			adjustment = _16_9_Adjustment;
			break;
        case Aspects._4_3:
            adjustment = _4_3_Adjustment;
            break;
        default:
			break;
		}

		this.transform.localPosition += adjustment;

		// If InitialRectVals captured its values before this shift, a reset would undo the offset
		// without this refresh.
		InitialRectVals irv = GetComponent<InitialRectVals>(); 
		if (irv != null)
			irv.UpdateValues ();
	}

    void SetAspectRatio()
    {
        Resolution res = Screen.currentResolution;

        // Dividing the longer side by the shorter makes orientation irrelevant: 2436x1125 gives
        // about 2.17 (18:9), 1920x1080 gives 1.78 (16:9), 2560x1600 gives 1.6 (16:10) and 1024x768
        // gives 1.33 (4:3).
        float aspectVal = (float)Mathf.Max(res.width, res.height) / (float)Mathf.Min(res.width, res.height);

        if (aspectVal >= 1.8) //18:9
        {
            aspect = Aspects._18_9;
        }
        else if (aspectVal > 1.7 &&
                 aspectVal < 1.8) //16:9
        {
            aspect = Aspects._16_9;
        }
        else if (aspectVal >= 1.5f &&
                 aspectVal < 1.7)
        {
            aspect = Aspects._16_10;
        }
        else
        {
            aspect = Aspects._4_3;
        }
    }
}
