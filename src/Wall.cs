/*
 * When the object wakes, sets a fixed texture offset and tiling on the material of its first child
 * MeshRenderer.
 */
using UnityEngine;

public class Wall : MonoBehaviour {

	void Awake () {
        GetComponentInChildren<MeshRenderer>().material.mainTextureOffset = new Vector2(0.5f, 0.91f);
        GetComponentInChildren<MeshRenderer>().material.mainTextureScale = new Vector2(1f, 0.04f);
    }
}
