/*
 * Spins the attached Rigidbody about its local X axis while the up or down arrow is held. Each
 * frame it writes that spin, scaled and clamped, into a float on the motion-vector renderer's
 * material. Start must run before Update because it caches the Rigidbody.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);

        // Example: an angularVelocity.x of -20 rad/s gives 0.2. Anything beyond ±25 rad/s is
        // clamped to ±0.25 when it is written to the material.
        float value = -m_Rigidbody.angularVelocity.x / 100f;

        // set relative velocity
        if (motionVectorRenderer)
        {
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(value, -0.25f, 0.25f));
        }
    }
}
