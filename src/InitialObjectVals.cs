/*
 * Records a transform's pose in both world and local space, in Awake and again on SetVals, so
 * later calls can snap the object back. The world resets put the object where it stood in the
 * scene, while ResetLocalTransforms places it relative to its current parent.
 */
using UnityEngine;

public class InitialObjectVals : MonoBehaviour 
{
    Vector3 pos;
    Vector3 localPos;
    Quaternion rot;
    Quaternion localRot;
    Vector3 scale;
    Vector3 localScale;

	void Awake()
    {
        pos = this.transform.position;
        rot = this.transform.rotation;
        // ResetTransforms and ResetScale write this to localScale, so it is kept as a local scale;
        // under a scaled parent the world scale would give another size.
        scale = this.transform.localScale;

        localPos = this.transform.localPosition;
        localRot = this.transform.localRotation;
        localScale = this.transform.localScale;
    }

    public void SetVals()
    {
        pos = this.transform.position;
        rot = this.transform.rotation;
        scale = this.transform.localScale;

        localPos = this.transform.localPosition;
        localRot = this.transform.localRotation;
        localScale = this.transform.localScale;
    }

    /// <summary>
    /// Example: if the parent moved 5 units along x after capture, this moves the child along with
    /// it by 5, whereas ResetPosition returns it to the old world spot.
    /// </summary>
    public void ResetLocalTransforms()
    {
        this.transform.localPosition = localPos;
        this.transform.localRotation = localRot;
        this.transform.localScale = localScale;
    }

    public void ResetTransforms()
    {
        this.transform.position = pos;
        this.transform.rotation = rot;
        this.transform.localScale = scale;
    }

    public void ResetPosition()
    {
        this.transform.position = pos;
    }

    public void ResetRotation()
    {
        this.transform.rotation = rot;
    }

    public void ResetScale()
    {
        this.transform.localScale = scale;
    }

    public Vector3 GetLocalPos()
    {
        return localPos;
    }

    public Vector3 GetPos()
    {
        return pos;
    }
}
