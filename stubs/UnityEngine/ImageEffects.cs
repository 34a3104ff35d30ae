/*
 * Stand-in for the standard-assets bloom image effect: a component the game only switches on
 * and off (Behaviour.enabled). Nothing is drawn.
 */

namespace UnityStandardAssets.ImageEffects
{
	public class BloomOptimized : UnityEngine.MonoBehaviour { }
}
