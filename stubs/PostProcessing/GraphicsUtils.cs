// Stand-in for the post-processing stack's GraphicsUtils (UnityEngine.PostProcessing): Destroy as used in play mode.
namespace UnityEngine.PostProcessing
{
	public static class GraphicsUtils
	{
		/// <summary>Destroys the object (at the end of the frame, as in play mode); null is ignored.</summary>
		public static void Destroy(Object obj)
		{
			if (obj != null)
			{
				Object.Destroy(obj);
			}
		}
	}
}
