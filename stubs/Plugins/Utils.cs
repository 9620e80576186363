// Stand-in for Prime31's Utils: logObject prints an object as JSON.
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object _Object)
		{
			Debug.Log(Json.encode(_Object));
		}
	}
}
