// Stand-in for the Nice Vibrations library (namespace MoreMountains.NiceVibrations): imported by src, never called.
namespace MoreMountains.NiceVibrations
{
	internal static class Placeholder
	{
	}
}
