// Stand-in for the Unity engine (UnityEngine): the device, screen, resources and JSON members the scripts use.
// The device parts (URL opening, Android calls, sound output) print what they would do.
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum SystemLanguage { English, French, German, Japanese, Korean, Unknown }

	public static class Application
	{
		// From the machine's language setting (LANG), such as ja_JP.UTF-8.
		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable("LANG") ?? string.Empty;
				string[] codes = { "en", "fr", "de", "ja", "ko" };
				int index = Array.FindIndex(codes, code => lang.StartsWith(code));
				return index < 0 ? SystemLanguage.Unknown : (SystemLanguage)index;
			}
		}

		public static void OpenURL(string url) { Console.WriteLine("[device] open URL " + url); }
	}

	public static class SystemInfo
	{
		// One id per device: DEVICE_ID where set, else the machine's name.
		public static string deviceUniqueIdentifier
		{
			get { return Environment.GetEnvironmentVariable("DEVICE_ID") ?? Environment.MachineName; }
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	// There is no display here: the resolution asked for changes nothing.
	public static class Screen
	{
		public static int sleepTimeout { get; set; }
		public static void SetResolution(int width, int height, bool fullscreen) { }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			Console.WriteLine("[sound] " + clip.name);
		}
	}

	public static class Resources
	{
		// The file under Resources/ beside the program, whatever its extension: a sound as an AudioClip, else a TextAsset.
		public static Object Load(string path)
		{
			string directory = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string[] files = Directory.Exists(directory) ? Directory.GetFiles(directory, Path.GetFileName(path) + ".*") : new string[0];
			if (files.Length == 0) return null;
			string name = Path.GetFileName(path);
			if (files[0].EndsWith(".wav")) return new AudioClip { name = name };
			return new TextAsset { name = name, text = File.ReadAllText(files[0]) };
		}
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
		}
	}

	public class AndroidJavaObject
	{
		protected readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args)
		{
			Console.WriteLine("[device] {0}.{1}({2})", className, methodName, string.Join(", ", args));
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Call(methodName, args);
			return (T)(object)this;
		}

		public T GetStatic<T>(string fieldName)
		{
			string name = className + "." + fieldName;
			return (T)(typeof(T) == typeof(string) ? name : (object)new AndroidJavaObject(name));
		}

		public override string ToString() { return className; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
