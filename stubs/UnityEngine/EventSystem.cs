/*
 * Stand-in for Unity's EventSystem: the pointer is never over a UI object here. current is the
 * last enabled EventSystem of the scene, or a spare one when the scene has none.
 */

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		static EventSystem active;
		static readonly EventSystem spare = new EventSystem();

		public static EventSystem current
		{
			get { return active ? active : spare; }
		}

		void OnEnable() { active = this; }

		public bool IsPointerOverGameObject(int pointerId) { return false; }
	}
}
