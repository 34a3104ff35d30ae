/*
 * Stand-in for Unity's UI parts: CanvasGroup, Canvas, the immediate-mode GUI and GUIUtility in
 * UnityEngine; Graphic, Text, Image, Selectable and Button in UnityEngine.UI; UnityEvent.
 * Nothing is drawn; they hold the state the game sets (text, sprite, colour, fill, alpha,
 * interactable ...); a button's onClick calls what the scene wired to it.
 */

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool blocksRaycasts = true;
		public bool interactable = true;
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder;
	}

	// nothing is shown; the one button pressed is the first asked for with the label that
	// Player.Press gave for this frame
	public static class GUI
	{
		internal static string pressed;

		public static void Box(Rect position, string text) { }

		public static bool Button(Rect position, string text)
		{
			if (text != pressed) return false;
			pressed = null;
			return true;
		}
	}

	public static class GUIUtility
	{
		public static int hotControl;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount = 1f;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		// what the scene wires to the button; the host's tap on it runs them
		public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
	}
}

namespace UnityEngine.Events
{
	// the calls the scene wires to an event: a method of an object of the scene, with the fixed
	// argument it carries; a copy of the event (Instantiate) calls the copy of that object
	public class UnityEvent
	{
		readonly System.Collections.Generic.List<(Object target, System.Reflection.MethodInfo method, object[] args)> calls =
			new System.Collections.Generic.List<(Object, System.Reflection.MethodInfo, object[])>();

		public void AddPersistentListener(System.Action call) { Add(call, new object[0]); }

		public void AddPersistentListener<T>(System.Action<T> call, T argument) { Add(call, new object[] { argument }); }

		void Add(System.Delegate call, object[] args) { calls.Add(((Object)call.Target, call.Method, args)); }

		public void Invoke()
		{
			foreach (var c in calls.ToArray())
				if (c.target) c.method.Invoke(c.target, System.Reflection.BindingFlags.DoNotWrapExceptions, null, c.args, null);
		}

		internal UnityEvent Copy(System.Func<object, object> remap)
		{
			UnityEvent copy = new UnityEvent();
			foreach (var c in calls) copy.calls.Add(((Object)remap(c.target), c.method, c.args));
			return copy;
		}
	}
}
