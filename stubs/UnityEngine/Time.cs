/*
 * Stand-in for UnityEngine.Time: the simulated clock that Player.Frame advances.
 * deltaTime = frame length * timeScale; time is the sum of the deltaTimes.
 */
namespace UnityEngine {

	public static class Time {

		public static float deltaTime { get; internal set; }

		public static float time {
			get { return (float)Player.clock; }
		}

		public static float timeScale { get; set; } = 1f;
	}
}
