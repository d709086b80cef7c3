using UnityEngine;

namespace Melmera
{
	/// <summary>
	/// The scene's one T: instance is recorded in Awake, or found in the scene when not yet set.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T s_instance;

		public static T instance {
			get {
				if (s_instance == null) s_instance = FindObjectOfType<T>();
				return s_instance;
			}
		}

		protected virtual void Awake()
		{
			s_instance = this as T;
		}
	}

	public class StaticInstance<T> : Singleton<T> where T : MonoBehaviour
	{
	}
}
