// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): state only, no drawing.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public class RectTransform : Component
	{
		public Vector2 sizeDelta;
		public Vector2 offsetMax;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	// There is no UI geometry here, so the pointer is never over a UI object.
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; private set; }
		public EventSystem() { current = this; }
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = string.Empty;
		public Color color;
	}

	public class Image : MonoBehaviour
	{
		public Color color;
	}

	public class InputField : MonoBehaviour
	{
		public string text = string.Empty;
	}

	public class Toggle : MonoBehaviour
	{
		bool value;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public bool isOn
		{
			get { return value; }
			set
			{
				if (this.value == value) return;
				this.value = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	// The host holds it down with OnPointerDown and lets it go with OnPointerUp.
	public class Button : MonoBehaviour
	{
		bool pressed;
		protected virtual void Start() { }
		public void OnPointerDown() { pressed = true; }
		public void OnPointerUp() { pressed = false; }
		protected bool IsPressed() { return pressed; }
	}
}
