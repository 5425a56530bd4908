// Stand-in for the Unity engine: only the members that src/ calls, plus EngineLoop, which plays
// the host (frames, messages, coroutines, input from commands, and the printed screen).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer, WindowsEditor, WindowsWebPlayer, OSXPlayer, OSXEditor, OSXWebPlayer, LinuxPlayer, IPhonePlayer, Android }
	public enum KeyCode { None, Backspace, Return, Escape, UpArrow, DownArrow, RightArrow, LeftArrow, C, P, R, T, JoystickButton0, JoystickButton1 }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class Object
	{
		public string name;

		/// <summary>
		/// Only components are destroyed here, and at once, so OnDisable runs inside the call;
		/// Unity also destroys GameObjects and defers destruction until after the current Update
		/// loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Component c = obj as Component;
			if (c == null || c.destroyed)
				return;
			c.destroyed = true;
			EngineLoop.Send(c, "OnDisable");
			if (c.gameObject != null)
				c.gameObject.components.Remove(c);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
		}

		/// <summary>Adds the component as instantiating a scene would: placeholders, then Awake and OnEnable.</summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			// Null public fields of texture, clip, skin or text-mesh type get named placeholders,
			// where Unity leaves an unassigned reference null; arrays get one per empty slot.
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (f.FieldType.IsArray && f.GetValue(c) is Array list)
				{
					for (int i = 0; i < list.Length; i++)
						if (list.GetValue(i) == null)
							list.SetValue(EngineLoop.Placeholder(f.FieldType.GetElementType(), f.Name + "[" + i + "]"), i);
				}
				else if (f.GetValue(c) == null)
					f.SetValue(c, EngineLoop.Placeholder(f.FieldType, f.Name));
			}
			EngineLoop.behaviours.Add(c);
			EngineLoop.Send(c, "Awake");
			EngineLoop.Send(c, "OnEnable");
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool destroyed;

		public AudioSource audio { get { return gameObject.GetComponent<AudioSource>(); } }
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine(IEnumerator routine)
		{
			EngineLoop.Step(new EngineLoop.Routine { owner = this, body = routine });
		}
	}

	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip)
		{
			Console.WriteLine("play " + clip.name);
		}
	}

	public class AudioClip : Object { }
	public class GUIStyle : Object { }

	public class Texture2D : Object
	{
		/// <summary>
		/// Every texture is 64 by 64 here, while Unity takes the size from the image.
		/// </summary>
		public int width = 64;
		public int height = 64;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class GUISkin : Object
	{
		/// <summary>
		/// Any name yields a fresh style, whereas Unity's FindStyle returns null for a style the
		/// skin lacks.
		/// </summary>
		public GUIStyle FindStyle(string styleName)
		{
			return new GUIStyle { name = styleName };
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		internal bool Overlaps(Rect r)
		{
			return x < r.x + r.width && r.x < x + width && y < r.y + r.height && r.y < y + height;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "[{0},{1} {2}x{3}]", x, y, width, height);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "rgba({0:0.##},{1:0.##},{2:0.##},{3:0.##})", r, g, b, a);
		}
	}

	public struct Touch
	{
		public Vector2 deltaPosition;
	}

	public static class Time
	{
		/// <summary>
		/// A settable field that EngineLoop advances by 0.02 a frame; Unity's Time.time is
		/// read-only and follows real frame times.
		/// </summary>
		public static float time;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;

		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
		public static bool isWebPlayer { get { return platform == RuntimePlatform.WindowsWebPlayer || platform == RuntimePlatform.OSXWebPlayer; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		public static void OpenURL(string url)
		{
			Console.WriteLine("open URL " + url);
		}
	}

	/// <summary>Kept in PlayerPrefs.txt in the working directory, key=value a line.</summary>
	public static class PlayerPrefs
	{
		private const string file = "PlayerPrefs.txt";
		private static Dictionary<string, string> prefs;

		private static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
					prefs = File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1)) : new Dictionary<string, string>();
				return prefs;
			}
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Prefs.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Prefs.TryGetValue(key, out string value) && int.TryParse(value, out int n) ? n : defaultValue;
		}

		/// <summary>
		/// Every set rewrites the whole file at once; Unity writes PlayerPrefs to disk only on Save
		/// or when the application quits.
		/// </summary>
		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
			File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
		}

		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}

		public static bool HasKey(string key)
		{
			return Prefs.ContainsKey(key);
		}

		public static void DeleteAll()
		{
			prefs = new Dictionary<string, string>();
			File.Delete(file);
		}
	}

	public static class Input
	{
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
		internal static float drag;
		internal static bool joystick;

		/// <summary>
		/// A key counts as held only on the frame its command arrives, so GetKey answers as
		/// GetKeyDown does; Unity's GetKey stays true while the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static string[] GetJoystickNames() { return joystick ? new[] { "Pad" } : new string[0]; }
		public static int touchCount { get { return drag != 0 ? 1 : 0; } }
		public static Touch GetTouch(int index) { return new Touch { deltaPosition = new Vector2(0, drag) }; }
	}

	/// <summary>Immediate-mode GUI that records what a frame draws and answers the frame's click and typing.</summary>
	public static class GUI
	{
		public static Color color = Color.white;
		public static bool changed;
		private static string nextName, focused;
		private static Rect? clip;
		private static Vector2 origin;

		/// <summary>The control's rect on the screen, recorded with its description; null when it lies outside the scroll view.</summary>
		private static Rect? Place(Rect r, string what)
		{
			Rect s = new Rect(r.x + origin.x, r.y + origin.y, r.width, r.height);
			if (clip.HasValue && !clip.Value.Overlaps(s))
				return null;
			EngineLoop.drawn.Add(what + " " + s);
			return s;
		}

		private static bool Clicked(Rect? s)
		{
			Vector2? c = EngineLoop.click;
			if (s == null || c == null || !s.Value.Overlaps(new Rect(c.Value.x, c.Value.y, 0.01f, 0.01f)))
				return false;
			EngineLoop.click = null;
			changed = true;
			return true;
		}

		public static void Label(Rect position, string text, GUIStyle style = null)
		{
			Place(position, "text \"" + text.Replace("\n", "\\n") + "\"" + (color.Equals(Color.white) ? "" : " " + color));
		}

		public static bool Button(Rect position, string text, GUIStyle style = null)
		{
			return Clicked(Place(position, text == string.Empty ? "button" : "button \"" + text + "\""));
		}

		public static bool Button(Rect position, Texture2D image, GUIStyle style)
		{
			return Clicked(Place(position, "button " + image.name));
		}

		public static void DrawTexture(Rect position, Texture2D image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true)
		{
			Place(position, "texture " + image.name);
		}

		public static void SetNextControlName(string controlName)
		{
			nextName = controlName;
		}

		public static void FocusControl(string controlName)
		{
			focused = controlName;
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			string id = nextName ?? position.ToString();
			nextName = null;
			Rect? s = Place(position, "field");
			if (Clicked(s))
				focused = id;
			if (s != null && focused == id && EngineLoop.typing != null)
			{
				string typed = text;
				foreach (char ch in EngineLoop.typing)
					typed = ch == '\b' ? typed.Substring(0, Math.Max(0, typed.Length - 1)) : typed + ch;
				typed = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
				changed |= typed != text;
				text = typed;
			}
			if (s != null)
				EngineLoop.drawn[EngineLoop.drawn.Count - 1] = "field \"" + text + "\"" + (focused == id ? " focused " : " ") + s;
			return text;
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal = false, bool alwaysShowVertical = false)
		{
			scrollPosition.x = Math.Clamp(scrollPosition.x, 0, Math.Max(0, viewRect.width - position.width));
			scrollPosition.y = Math.Clamp(scrollPosition.y, 0, Math.Max(0, viewRect.height - position.height));
			EngineLoop.drawn.Add(string.Format(CultureInfo.InvariantCulture, "scroll view {0} at {1},{2}", position, scrollPosition.x, scrollPosition.y));
			// Only one scroll view at a time: a nested one replaces the clip and origin, and
			// EndScrollView returns to the screen, where Unity keeps a stack.
			clip = position;
			origin = new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y);
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			clip = null;
			origin = new Vector2(0, 0);
		}

		internal static void Reset()
		{
			color = Color.white;
			nextName = focused = null;
		}
	}

	/// <summary>
	/// Plays the host: runs frames over the components, reads one command a line (click X Y, key
	/// NAME..., type TEXT, drag DY, wait SECONDS, empty line) and prints what each frame drew.
	/// </summary>
	public static class EngineLoop
	{
		private const float step = 0.02f;
		internal static List<Component> behaviours = new List<Component>();
		internal static List<string> drawn = new List<string>();
		internal static Vector2? click;
		internal static string typing;
		private static List<Routine> routines = new List<Routine>();
		private static List<Action> later = new List<Action>();
		private static HashSet<Component> started = new HashSet<Component>();

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public float resumeAt;
		}

		/// <summary>Reads the start's options: --platform NAME and --joystick.</summary>
		public static void Configure(string[] args)
		{
			int i = Array.IndexOf(args, "--platform");
			Application.platform = i >= 0 ? Enum.Parse<RuntimePlatform>(args[i + 1]) : RuntimePlatform.WindowsPlayer;
			Input.joystick = args.Contains("--joystick");
		}

		/// <summary>Runs the action at the start of the next frame, as a service's answer arrives.</summary>
		public static void Later(Action action)
		{
			later.Add(action);
		}

		/// <summary>Removes every object, as leaving the scene does (tests start a new one).</summary>
		public static void Reset()
		{
			foreach (Component c in behaviours.ToList())
				Object.Destroy(c);
			behaviours.Clear();
			routines.Clear();
			later.Clear();
			started.Clear();
			Time.time = 0;
			AudioListener.volume = 1;
			GUI.Reset();
		}

		public static void Run(TextReader commands)
		{
			Console.WriteLine(Frame(string.Empty));
			string line;
			while ((line = commands.ReadLine()) != null)
				Console.WriteLine(Frame(line));
		}

		/// <summary>Runs the command as one frame (wait: as many frames as it lasts) and returns what the last frame drew.</summary>
		public static string Frame(string command)
		{
			string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string verb = words.Length > 0 ? words[0] : string.Empty;
			if (verb == "wait")
			{
				for (int n = (int)(float.Parse(words[1], CultureInfo.InvariantCulture) / step); n > 1; n--)
					RunFrame();
			}
			else if (verb == "click")
				click = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
			else if (verb == "key")
			{
				foreach (string k in words.Skip(1))
					Input.down.Add(Enum.Parse<KeyCode>(k, true));
				if (Input.down.Contains(KeyCode.Backspace))
					typing = "\b";
			}
			else if (verb == "type")
				typing = command.Trim().Substring(4).TrimStart();
			else if (verb == "drag")
				Input.drag = float.Parse(words[1], CultureInfo.InvariantCulture);
			else if (verb != string.Empty)
				return "unknown command: " + command;
			RunFrame();
			string screen = "--- " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s ---\n" + string.Join("\n", drawn);
			foreach (TextMesh mesh in behaviours.OfType<TextMesh>().Where(m => m.text != null))
				screen += "\nmesh " + mesh.name + " \"" + mesh.text + "\"";
			return screen;
		}

		private static void RunFrame()
		{
			Time.time += step;
			List<Action> due = later;
			later = new List<Action>();
			foreach (Action a in due)
				a();
			foreach (Component c in behaviours.ToList())
				if (started.Add(c))
				{
					object result = Send(c, "Start");
					if (result is IEnumerator body && !c.destroyed)
						((MonoBehaviour)c).StartCoroutine(body);
				}
			foreach (Component c in behaviours.ToList())
				Send(c, "Update");
			foreach (Routine r in routines.ToList())
				if (Time.time >= r.resumeAt)
					Step(r);
			// A click or typing comes as its own event pass; the repaint pass after it is what is printed.
			if (click != null || typing != null)
				Paint();
			click = null;
			typing = null;
			Paint();
			Input.down.Clear();
			Input.drag = 0;
		}

		/// <summary>
		/// Unity calls OnGUI for a layout event and a repaint every frame plus once per input
		/// event; here there is no layout pass.
		/// </summary>
		private static void Paint()
		{
			drawn.Clear();
			foreach (Component c in behaviours.ToList())
			{
				GUI.changed = false;
				Send(c, "OnGUI");
			}
		}

		internal static void Step(Routine r)
		{
			routines.Remove(r);
			if (r.owner.destroyed || !r.body.MoveNext())
				return;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.resumeAt = Time.time + (wait != null ? wait.seconds : step / 2);
			routines.Add(r);
		}

		internal static object Send(Component c, string message)
		{
			if (c.destroyed && message != "OnDisable")
				return null;
			MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
			try
			{
				return m != null ? m.Invoke(c, null) : null;
			}
			catch (TargetInvocationException e)
			{
				// An exception thrown by a message stops the whole run here, whereas Unity logs it
				// and carries on with the other scripts and frames.
				throw e.InnerException;
			}
		}

		internal static object Placeholder(Type type, string name)
		{
			if (type != typeof(Texture2D) && type != typeof(AudioClip) && type != typeof(GUISkin) && type != typeof(TextMesh))
				return null;
			Object asset = (Object)Activator.CreateInstance(type);
			asset.name = name;
			if (asset is TextMesh mesh)
				behaviours.Add(mesh);
			return asset;
		}
	}
}
