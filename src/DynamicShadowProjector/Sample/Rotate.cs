/*
 * Spins the object about the world up axis at m_rotateSpeed degrees per second; at 60 fps, a speed
 * of 90 gives 1.5 degrees per frame.
 */
using UnityEngine;

namespace DynamicShadowProjector.Sample{
public class Rotate : MonoBehaviour {
	public float m_rotateSpeed = 90f;

	void Update () {
		transform.rotation = Quaternion.AngleAxis (m_rotateSpeed*Time.deltaTime,Vector3.up)*transform.rotation;
	}
}
}
