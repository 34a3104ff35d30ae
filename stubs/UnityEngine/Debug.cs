/*
 * Stand-in for Unity's Debug: Log and DrawRay show nothing, LogError writes its message to stderr.
 */

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { }

		public static void LogError(object message)
		{
			System.Console.Error.WriteLine("Error: " + message);
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
