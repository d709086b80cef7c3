using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes the camera's transform, then puts it back where it was.
/// </summary>
public class CameraShake : MonoBehaviour
{
	public static CameraShake instance;

	void Awake()
	{
		instance = this;
	}

	public void Shake(float magnitude, float duration)
	{
		StartCoroutine(ShakeFor(magnitude, duration));
	}

	IEnumerator ShakeFor(float magnitude, float duration)
	{
		Vector3 origin = transform.position;
		float end = Time.time + duration;
		while (Time.time < end) {
			transform.position = origin + new Vector3(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude), 0);
			yield return null;
		}
		transform.position = origin;
	}
}
