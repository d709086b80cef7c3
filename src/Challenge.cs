/*
 * Static lookup table of daily challenge goals and rewards that ChallengeManager reads by
 * challenge type and tier.
 */
using UnityEngine;

public class Challenge : MonoBehaviour {
	
	/// <summary>
	/// The row is the ChallengeType value minus one and the column is the tier from 0 to 2; entry 0
	/// is the target and entry 1 the reward, e.g. GoldCollected at tier 1 gives target 700, reward
	/// 500.
	/// </summary>
	public static int[,][] ChallengeValues = {
		{ 	new int[]{50, 300, 0}, 
			new int[]{100, 500, 0}, 
			new int[]{150, 1000, 0} },

		{ 	new int[]{3, 300, 0},
			new int[]{5, 500, 0}, 
			new int[]{7, 1000, 0} },

		{ 	new int[]{500, 300, 0}, 
			new int[]{700, 500, 0}, 
			new int[]{1000, 1000, 0} },

		{ 	new int[]{3, 300, 0}, 
			new int[]{6, 500, 0}, 
			new int[]{3, 1000, 0} },

		{ 	new int[]{3, 300, 0}, 
			new int[]{6, 500, 0}, 
			new int[]{3, 1000, 0} },

		{	new int[]{5, 300, 0}, 
			new int[]{8, 500, 0}, 
			new int[]{10, 1000, 0} },

		{ 	new int[]{1, 300, 0}, 
			new int[]{2, 500, 0}, 
			new int[]{3, 1000, 0} },
	};
}
