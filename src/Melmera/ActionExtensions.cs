using System;

namespace Melmera
{
	public static class ActionExtensions
	{
		/* Calls the action when there is one */
		public static void Fire<T1, T2>(this Action<T1, T2> action, T1 a, T2 b)
		{
			if (action != null) action(a, b);
		}
	}
}
