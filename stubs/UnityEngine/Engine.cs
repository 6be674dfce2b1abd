// Stand-in for the Unity engine (UnityEngine): the frame loop, lifecycle calls, coroutines, time, input and log.
// The host (the example, or a test) calls Engine.RunFrame as Unity's player loop would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator enumerator;
			public float resumeAt;
			public int steppedFrame;
			public bool stopped;
		}

		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int frameCount;

		// One frame: Start for new behaviours, Update, coroutines, end of frame, then destruction.
		public static void RunFrame(float deltaTime)
		{
			frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (!behaviour.started && IsActive(behaviour))
				{
					behaviour.started = true;
					Call(behaviour, "Start", null);
				}
			}
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (behaviour.started && IsActive(behaviour)) Call(behaviour, "Update", null);
			}
			foreach (Routine routine in routines.ToArray())
			{
				if (routine.steppedFrame < frameCount && !(routine.enumerator.Current is WaitForEndOfFrame) && Time.time >= routine.resumeAt) Step(routine);
			}
			foreach (Routine routine in routines.ToArray())
			{
				if (routine.enumerator.Current is WaitForEndOfFrame) Step(routine);
			}
			foreach (Object obj in destroyQueue.ToArray())
			{
				DestroyNow(obj);
			}
			destroyQueue.Clear();
			Input.EndFrame();
		}

		// Unloads the scene: every object is destroyed at once.
		public static void Clear()
		{
			foreach (GameObject gameObject in gameObjects.ToArray())
			{
				if (gameObject.transform.parent == null) DestroyNow(gameObject);
			}
			destroyQueue.Clear();
			routines.Clear();
		}

		static bool IsActive(MonoBehaviour behaviour)
		{
			return !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;
		}

		internal static void Awaken(GameObject gameObject)
		{
			foreach (Component component in gameObject.components.ToArray())
			{
				if (component is MonoBehaviour behaviour && !behaviour.awoken) Awake(behaviour);
			}
			foreach (Transform child in gameObject.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf) Awaken(child.gameObject);
			}
		}

		internal static void Awake(MonoBehaviour behaviour)
		{
			behaviour.awoken = true;
			Call(behaviour, "Awake", null);
		}

		// Calls a script's method by name (private ones and those of base classes count); an exception is logged.
		internal static void Call(MonoBehaviour behaviour, string name, object value)
		{
			MethodInfo method = FindMethod(behaviour.GetType(), name);
			if (method == null) return;
			try
			{
				// A Start or other message written as a coroutine only returns its enumerator
				// here, and nothing steps it, unlike Unity, which runs such a message as a
				// coroutine.
				method.Invoke(behaviour, method.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo method;
			if (methods.TryGetValue(key, out method)) return method;
			for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (candidate.Name == name && candidate.GetParameters().Length < 2) method = candidate;
				}
			}
			methods[key] = method;
			return method;
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator enumerator)
		{
			Routine routine = new Routine { owner = owner, enumerator = enumerator };
			routines.Add(routine);
			Step(routine);
		}

		internal static void StopCoroutine(IEnumerator enumerator)
		{
			foreach (Routine routine in routines.FindAll(r => r.enumerator == enumerator))
			{
				routine.stopped = true;
				routines.Remove(routine);
			}
		}

		static void Step(Routine routine)
		{
			routine.steppedFrame = frameCount;
			bool running = false;
			if (!routine.stopped && !routine.owner.destroyed && routine.owner.gameObject.activeInHierarchy)
			{
				try
				{
					running = routine.enumerator.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError(e);
				}
			}
			// Only a WaitForSeconds delays the routine here; any other yielded value, a nested
			// enumerator among them, resumes it the next frame, whereas Unity waits for a nested
			// coroutine to finish.
			if (running && routine.enumerator.Current is WaitForSeconds wait)
			{
				routine.resumeAt = Time.time + wait.seconds;
			}
			if (!running || routine.stopped) routines.Remove(routine);
		}

		internal static void Destroy(Object obj)
		{
			if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject gameObject = obj as GameObject;
			if (gameObject != null)
			{
				foreach (Transform child in gameObject.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component component in gameObject.components.ToArray()) DestroyNow(component);
				gameObject.transform.parent = null;
				gameObjects.Remove(gameObject);
			}
			else
			{
				Component component = (Component)obj;
				MonoBehaviour behaviour = component as MonoBehaviour;
				// Only OnDestroy is sent here; Unity also sends OnDisable first to a behaviour
				// that was enabled.
				if (behaviour != null && behaviour.awoken) Call(behaviour, "OnDestroy", null);
				component.gameObject.components.Remove(component);
				behaviours.Remove(behaviour);
			}
			obj.destroyed = true;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public enum KeyCode { Mouse0 = 323 }

	public struct Touch
	{
		public int fingerId;
	}

	// The host sets the mouse: its position, and a button that went down or up this frame. There are no touches.
	public static class Input
	{
		static bool down;
		static bool up;

		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches { get { return new Touch[0]; } }

		public static void SetMouseButton(bool pressed)
		{
			down = pressed;
			up = !pressed;
		}

		internal static void EndFrame() { down = up = false; }

		/// <summary>
		/// Any button but the left one reads as never pressed in this stub, unlike Unity, which
		/// also tracks the right and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 && down; }
		public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Mouse0 && up; }
	}
}
