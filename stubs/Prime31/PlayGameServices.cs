// Stand-in for Prime31's Google Play Games plugin (a sign-in service): signed out until a test or the start sets
// signedIn; keeps the total of the increments sent to each achievement id.
using System.Collections.Generic;

namespace Prime31
{
	public static class PlayGameServices
	{
		public static bool signedIn;
		public static readonly Dictionary<string, int> increments = new Dictionary<string, int>();

		public static bool isSignedIn() { return signedIn; }

		public static void incrementAchievement(string achievementId, int numSteps)
		{
			increments.TryGetValue(achievementId, out int total);
			increments[achievementId] = total + numSteps;
		}
	}
}
