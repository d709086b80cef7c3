/*
 * Holds one static switch, enabled, which stays false until some code sets it.
 */
namespace Melmera
{
	public static class DebugU
	{
		public static bool enabled;
	}
}
