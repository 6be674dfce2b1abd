// Stand-in for the Unity engine (UnityEngine): the objects, components and transforms the scripts use.
// Unity cannot run here; Engine.cs holds the frame loop that calls their lifecycle.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other == null ? IsNull(this) : ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		// Takes effect at the end of the frame, as in Unity.
		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> result = new List<T>();
			foreach (GameObject gameObject in Engine.gameObjects.ToArray())
			{
				if (!gameObject.activeInHierarchy) continue;
				if (gameObject is T found) result.Add(found);
				foreach (Component component in gameObject.components)
				{
					if (component is T c) result.Add(c);
				}
			}
			return result.ToArray();
		}

		// Copies a GameObject with its children; each component is made anew and gets what Unity serializes.
		public static T Instantiate<T>(T original) where T : Object
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			// Only a GameObject can be copied here; any other Object fails this cast, whereas
			// Unity's Instantiate also takes a component.
			GameObject copy = Copy((GameObject)(Object)original, null, copies);
			foreach (KeyValuePair<Object, Object> pair in copies)
			{
				if (!(pair.Key is Component) || pair.Key is Transform) continue;
				for (Type type = pair.Key.GetType(); type != typeof(Object); type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(field.FieldType))
						{
							// Reference-typed values such as lists end up shared with the original
							// here, and public fields of any type are copied, whereas Unity clones
							// serialized data and skips types it cannot serialize.
							object value = field.GetValue(pair.Key);
							if (value is Object reference && copies.TryGetValue(reference, out Object mapped)) value = mapped;
							field.SetValue(pair.Value, value);
						}
					}
				}
			}
			if (copy.activeInHierarchy) Engine.Awaken(copy);
			return (T)(Object)copy;
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeSelf = source.activeSelf;
			copies[source] = copy;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component component in source.components)
			{
				copies[component] = copy.AddComponent(component.GetType(), false);
			}
			foreach (Transform child in source.transform.children)
			{
				Copy(child.gameObject, copy.transform, copies);
			}
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }
		public bool activeSelf { get; internal set; }

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			transform.owner = this;
			Engine.gameObjects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
			if (activeInHierarchy) Engine.Awaken(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T), true);
		}

		internal Component AddComponent(Type type, bool awake)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.owner = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour)
			{
				Engine.behaviours.Add(behaviour);
				if (awake && activeInHierarchy) Engine.Awake(behaviour);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components)
			{
				if (component is T found) return found;
			}
			return default(T);
		}

		// Calls the method of that name, with the argument where it takes one, on every component.
		// The stand-in logs nothing for a missing receiver, whatever the options.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (Component component in components.ToArray())
			{
				if (component is MonoBehaviour behaviour) Engine.Call(behaviour, methodName, value);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public void StartCoroutine(System.Collections.IEnumerator routine) { Engine.StartCoroutine(this, routine); }
		public void StopCoroutine(System.Collections.IEnumerator routine) { Engine.StopCoroutine(routine); }
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		/// <summary>
		/// Setting parent here keeps the local position, rotation and scale; Unity's parent setter
		/// keeps the world ones instead.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// Only direct children's names match here; Unity's Find also takes a slash-separated path.
		/// </summary>
		public Transform Find(string name)
		{
			return children.Find(child => child.gameObject.name == name);
		}

		/// <summary>
		/// Private here, while Unity's lossyScale is public.
		/// </summary>
		Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition); }
			set
			{
				if (parent == null) { localPosition = value; return; }
				Vector3 local = Quaternion.Inverse(parent.rotation) * (value - parent.position);
				Vector3 scale = parent.lossyScale;
				localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
			}
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } }
	}
}
