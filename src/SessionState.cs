/*
 * Tracks whether a session is stopped or running online or offline.
 */
using UnityEngine;

public enum SessionState
{
    Stopped,
    StartedOnline,
    StartedOffline
}
