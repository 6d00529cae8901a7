// Stand-in for the Unity engine: time, levels, preferences, resources, logging, device, input, screen and GUI.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now, fixedNow, realNow;
		internal static float frameDelta;
		internal static bool inFixedStep;

		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		public static float time { get { return (float)(inFixedStep ? fixedNow : now); } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float realtimeSinceStartup { get { return (float)realNow; } }
	}

	public static class Application
	{
		internal static string levelToLoad;
		internal static List<string> levels = new List<string> ();

		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel (string name) { levelToLoad = name; }
		/// <summary>
		/// This stub only writes the address to the console, while Unity opens it.
		/// </summary>
		public static void OpenURL (string url) { Console.WriteLine ("OpenURL " + url); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Held in memory only in this stub, so values are lost when the process ends; Unity saves
		/// them to disk.
		/// </summary>
		internal static Dictionary<string, object> values = new Dictionary<string, object> ();

		public static int GetInt (string key) { return values.TryGetValue (key, out object v) && v is int ? (int)v : 0; }
		public static void SetInt (string key, int value) { values [key] = value; }
		public static string GetString (string key) { return values.TryGetValue (key, out object v) && v is string ? (string)v : string.Empty; }
		public static void SetString (string key, string value) { values [key] = value; }
	}

	public static class Resources
	{
		internal static List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>> ();

		public static Object Load (string path) { return assets.LastOrDefault (a => a.Key == path).Value; }

		public static T[] LoadAll<T> (string path) where T : Object
		{
			string folder = path.TrimEnd ('/') + "/";
			return assets.Where (a => a.Key.StartsWith (folder)).Select (a => a.Value).OfType<T> ().ToArray ();
		}
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
		public static void LogError (object message) { Console.WriteLine ("Error: " + message); }
	}

	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0 }

	public static class Handheld
	{
		internal static AndroidActivityIndicatorStyle style = AndroidActivityIndicatorStyle.DontShow;
		internal static bool indicatorShown;

		public static void SetActivityIndicatorStyle (AndroidActivityIndicatorStyle style) { Handheld.style = style; }
		public static void StartActivityIndicator () { indicatorShown = style != AndroidActivityIndicatorStyle.DontShow; }
		public static void StopActivityIndicator () { indicatorShown = false; }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get; internal set; }
	}

	public enum KeyCode { Escape = 27 }

	public enum TouchPhase { Began, Moved }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static Vector3 mouse;
		internal static bool mouseDown, mouseWasDown;
		internal static Touch[] touches = new Touch[0];
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();
		internal static HashSet<string> buttonsHeld = new HashSet<string> ();

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch (int index) { return touches [index]; }
		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// This stub tracks button 0 only, so other buttons read false even when Unity would report
		/// them held.
		/// </summary>
		public static bool GetMouseButton (int button) { return button == 0 && mouseDown; }
		public static bool GetKeyDown (KeyCode key) { return keysDown.Contains (key); }
		public static bool GetButton (string buttonName) { return buttonsHeld.Contains (buttonName); }
	}

	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState ();
		public int fontSize;
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle ();
	}

	public enum EventType { MouseDown = 0, Repaint = 7, Layout = 8 }

	// The event that the running OnGUI pass handles.
	public class Event
	{
		public static readonly Event current = new Event ();
		public EventType type { get; internal set; }
	}

	// GUI rectangles have their origin at the top left of the screen.
	public static class GUI
	{
		internal static List<(Rect position, string text, Texture image)> drawn = new List<(Rect, string, Texture)> ();

		public static GUISkin skin = new GUISkin ();
		public static Color color = Color.white;
		public static Color contentColor = Color.white;
		public static int depth;

		public static void Label (Rect position, string text) { drawn.Add ((position, text, null)); }
		public static void Label (Rect position, Texture image, GUIStyle style) { drawn.Add ((position, null, image)); }
		public static bool Button (Rect position, string text) { Label (position, text); return IsClicked (position); }
		public static bool Button (Rect position, Texture image) { drawn.Add ((position, null, image)); return IsClicked (position); }

		// A click is the MouseDown pass of the frame in which mouse button 0 goes down inside the rectangle.
		static bool IsClicked (Rect position)
		{
			return Event.current.type == EventType.MouseDown && position.Contains (new Vector2 (Input.mouse.x, Screen.height - Input.mouse.y));
		}
	}
}
