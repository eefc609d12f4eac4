// Stand-in for Unity Standard Assets' BlurOptimized image effect (UnityStandardAssets.ImageEffects): nothing is
// rendered; the component's enabled flag is whether the camera image is blurred.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
		protected internal override string EngineState()
		{
			return enabled ? "blur on" : "blur off";
		}
	}
}
