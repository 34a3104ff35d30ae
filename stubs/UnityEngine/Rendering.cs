/*
 * Stand-in for Unity's rendering parts: Renderer, Light, ParticleSystem and RenderSettings.
 * Nothing is drawn; they only hold the values the game sets.
 */

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material mat;

		// a blank material until one is set
		public Material material
		{
			get
			{
				if ((object)mat == null)
					mat = new Material { name = name };
				return mat;
			}
			set { mat = value; }
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
	}

	public enum FogMode
	{
		Linear = 1
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static FogMode fogMode = FogMode.Linear;
		public static float fogDensity = 0.01f;
		public static float fogStartDistance = 0f;
		public static float fogEndDistance = 300f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Color ambientSkyColor = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox;
	}
}
