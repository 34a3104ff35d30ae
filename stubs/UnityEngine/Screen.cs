/*
 * Stand-in for Screen, Resolution, SleepTimeout and QualitySettings: stored values only.
 * The screen is 1080 x 1920 until SetResolution (or a host/test) changes it; currentResolution
 * follows it.
 */
namespace UnityEngine {

	public struct Resolution {
		public int width;
		public int height;
	}

	public static class Screen {

		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static int sleepTimeout { get; set; }

		public static Resolution currentResolution {
			get { return new Resolution { width = width, height = height }; }
		}

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}

		internal static void Reset() {
			width = 1080;
			height = 1920;
			sleepTimeout = 0;
			QualitySettings.SetQualityLevel(0);
		}
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class QualitySettings {

		static int level;

		public static void SetQualityLevel(int index) {
			level = index;
		}

		public static int GetQualityLevel() {
			return level;
		}
	}
}
