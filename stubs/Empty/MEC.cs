// Stand-in for the More Effective Coroutines library (namespace MEC): imported by src, never called.
namespace MEC
{
	internal static class Placeholder
	{
	}
}
