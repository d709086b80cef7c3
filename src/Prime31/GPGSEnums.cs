using UnityEngine;


namespace Prime31
{
	/// <summary>
	/// Values start at 1, with Unknown at -1; they must match the numbers the native plugin passes,
	/// so don't renumber.
	/// </summary>
	public enum GPGLeaderboardTimeScope
	{
		Unknown = -1,
		Today = 1,
		ThisWeek = 2,
		AllTime = 3
	}

	public enum GPGSnapshotConflictPolicy
	{
		/// <summary>
		/// Numbers are fixed and skip 0 and 1, so casting from other integers gives undefined
		/// members.
		/// </summary>
		LastKnownGood = 2,
		MostRecentlyModified = 3
	}

	public enum GPGQuestState
	{
		Upcoming = 0, // The quest will become open in the future
		Open = 1, // The quest is open, but the player hasn't accepted it yet
		Accepted = 2, // The player is participating in the quest
		Completed = 3, // The quest was successfully completed (i.e. reached its end conditions)
		Expired = 4, // The quest is expired and the player is not eligible to accept it anymore
		Failed = 5 // The quest is failed (i.e. did not reach its end conditions while being open or accepted)
	}
	
	public enum GPGQuestMilestoneState
	{
		NotCompleted = 0, // The milestone has not been completed yet
		CompletedNotClaimed = 1, // The milestone has been completed but not claimed yet
		Claimed = 2 // The milestone has been claimed
	}

	public enum GPGToastPlacement
	{
		Top,
		Bottom,
		Center
	}
	
	/// <summary>
	/// Codes are out of order and sparse; compare by name or exact value, never by range.
	/// </summary>
	public enum GPGRoomUpdateStatus
	{
		STATUS_OK = 0,
		STATUS_CLIENT_RECONNECT_REQUIRED = 2,
		STATUS_REAL_TIME_CONNECTION_FAILED = 7000,
		STATUS_MULTIPLAYER_DISABLED = 6003,
		STATUS_INTERNAL_ERROR = 1,
		STATUS_IOS_DOESNT_HAVE_THIS = 666
	}
}
