/*
 * Stand-in for Resources: there is no art or sound, so Load gives a blank asset named after the
 * path (the same one for the same path). Its only callers cast the result to AudioClip, so the
 * blank is an AudioClip. Player.resourcesPath is where the Resources/ data files live (read by
 * the Localization stand-in, not here).
 */
using System.Collections.Generic;

namespace UnityEngine {

	public static class Resources {

		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) {
			Object o;
			if (!loaded.TryGetValue(path, out o) || !o) {
				o = new AudioClip();
				o.name = path;
				loaded[path] = o;
			}
			return o;
		}

		internal static void Forget() {
			loaded.Clear();
		}
	}
}
