/*
 * Stand-in for Unity's asset types: Sprite, Texture, AudioClip and Material. Blank objects
 * (there is no art or sound here) that keep what the game sets on them.
 */
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object { }

	public class Texture : Object { }

	public class AudioClip : Object
	{
		// seconds a play of it lasts (AudioSource.isPlaying); there is no sound data, so 1 s unless set
		public float length = 1f;
	}

	public class Material : Object
	{
		// named colours; color is "_Color"
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Texture mainTexture { get; set; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		// an unset name gives white for "_Color" and clear black otherwise
		public Color GetColor(string name)
		{
			Color c;
			if (colors.TryGetValue(name, out c))
				return c;
			return name == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string name, Color value) { colors[name] = value; }
	}
}
