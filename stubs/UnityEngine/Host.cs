// Stand-in for the Unity engine: the frame loop, level loads and the host's side. Nothing in the game's
// scripts calls the public members here; the host (the example, a test) does its part through them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<Coroutine> routines = new List<Coroutine> ();
		internal static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>> ();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();
		static long tick;

		/// <summary>Builds what a level holds, called with its name as it loads, before OnLevelWasLoaded.</summary>
		public static Action<string> onLevelLoad;

		static Host () { Reset (); }

		/// <summary>Empties the scene and puts the engine's state back to its start.</summary>
		public static void Reset ()
		{
			foreach (Object o in objects.SelectMany (go => go.components.Cast<Object> ().Append (go)).Concat (Resources.assets.Select (a => a.Value)).ToList ())
				o.destroyed = true;
			objects.Clear (); routines.Clear (); destroys.Clear (); Resources.assets.Clear (); PlayerPrefs.values.Clear ();
			Time.now = Time.fixedNow = Time.realNow = 0;
			Time.frameDelta = 0; Time.timeScale = 1; Time.fixedDeltaTime = 0.02f; Time.inFixedStep = false;
			Application.levelToLoad = null; Application.loadedLevelName = string.Empty; Application.levels.Clear ();
			Input.mouse = Vector3.zero; Input.mouseDown = Input.mouseWasDown = false; Input.touches = new Touch[0];
			Input.keysDown.Clear (); Input.buttonsHeld.Clear ();
			// The screen stays 1024 by 768 until SetScreen is called, whereas in Unity it follows
			// the real window or device.
			SetScreen (1024, 768);
			SystemInfo.deviceModel = "PC";
			GUI.drawn.Clear (); GUI.skin = new GUISkin (); GUI.color = GUI.contentColor = Color.white; GUI.depth = 0;
			Handheld.style = AndroidActivityIndicatorStyle.DontShow; Handheld.indicatorShown = false;
			Random.generator = new System.Random (0);
			onLevelLoad = null;
		}

		/// <summary>Runs one frame that lasts deltaTime unscaled seconds, in the engine's order.</summary>
		public static void Frame (float deltaTime = 0.02f)
		{
			Time.realNow += deltaTime;
			Time.frameDelta = deltaTime * Time.timeScale;
			Time.now += Time.frameDelta;
			tick ++;
			foreach (MonoBehaviour script in Scripts ())
				if (script.awoken && !script.started && Runs (script)) {
					script.started = true;
					Call (script, "Start", null);
				}
			// Fixed steps catch up with no limit, unlike Unity, which caps the time counted per
			// frame at Time.maximumDeltaTime.
			while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6) {
				Time.fixedNow += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Send ("FixedUpdate");
				Resume (c => c.routine.Current is WaitForFixedUpdate);
				Time.inFixedStep = false;
			}
			Send ("Update");
			Resume (c => !(c.routine.Current is YieldInstruction) || c.routine.Current is WaitForSeconds && Time.now >= c.resumeAt - 1e-6);
			Send ("LateUpdate");
			// OnGUI runs for a layout and then the event itself: a mouse-down in a frame where the button went down, then repaint.
			foreach (EventType type in Input.mouseDown && !Input.mouseWasDown ? new[] { EventType.MouseDown, EventType.Repaint } : new[] { EventType.Repaint })
				foreach (EventType pass in new[] { EventType.Layout, type }) {
					Event.current.type = pass;
					GUI.drawn.Clear ();
					Send ("OnGUI");
				}
			Resume (c => c.routine.Current is WaitForEndOfFrame, true);
			foreach (KeyValuePair<Object, double> due in destroys.Where (d => d.Value <= Time.now).ToList ()) {
				destroys.Remove (due);
				DestroyNow (due.Key);
			}
			if (Application.levelToLoad != null)
				LoadLevelNow ();
			Input.keysDown.Clear ();
			Input.mouseWasDown = Input.mouseDown;
		}

		/// <summary>Registers an asset for Resources; a GameObject so registered is a prefab, out of the scene.</summary>
		public static void RegisterAsset (string path, Object asset)
		{
			GameObject prefab = asset as GameObject;
			if (prefab) {
				prefab.isPrefab = true;
				objects.RemoveAll (go => go.transform.root == prefab.transform);
			}
			Resources.assets.Add (new KeyValuePair<string, Object> (path, asset));
		}

		public static void SetMouse (Vector3 position, bool buttonDown) { Input.mouse = position; Input.mouseDown = buttonDown; }
		public static void SetTouches (params Touch[] touches) { Input.touches = touches; }
		/// <summary>The key is down for the next frame only.</summary>
		public static void PressKey (KeyCode key) { Input.keysDown.Add (key); }
		public static void SetButton (string buttonName, bool held) { if (held) Input.buttonsHeld.Add (buttonName); else Input.buttonsHeld.Remove (buttonName); }
		public static void SetScreen (int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetDeviceModel (string model) { SystemInfo.deviceModel = model; }

		public static void SetCollisionEvents (ParticleSystem system, GameObject target, params ParticleSystem.CollisionEvent[] events)
		{
			system.collisionEvents [target] = events;
		}

		/// <summary>What the last OnGUI pass drew, in order.</summary>
		public static IList<(Rect position, string text, Texture image)> guiDrawn { get { return GUI.drawn; } }
		public static bool isActivityIndicatorShown { get { return Handheld.indicatorShown; } }

		static List<MonoBehaviour> Scripts ()
		{
			return objects.ToArray ().SelectMany (go => go.components.OfType<MonoBehaviour> ().ToArray ()).ToList ();
		}

		static bool Runs (MonoBehaviour script)
		{
			return !script.destroyed && script.enabled && script.gameObject.activeInHierarchy;
		}

		static void Send (string message)
		{
			tick ++;
			foreach (MonoBehaviour script in Scripts ())
				if (script.started && Runs (script))
					Call (script, message, null);
		}

		// Resumes the coroutines waiting for this point that last ran before it.
		static void Resume (Func<Coroutine, bool> isDue, bool sameTick = false)
		{
			foreach (Coroutine coroutine in routines.ToArray ()) {
				if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
					routines.Remove (coroutine);
				else if ((sameTick || coroutine.tick < tick) && isDue (coroutine) && !Step (coroutine))
					routines.Remove (coroutine);
			}
		}

		internal static bool Step (Coroutine coroutine)
		{
			coroutine.tick = tick;
			if (!coroutine.routine.MoveNext ())
				return false;
			WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
			if (wait != null)
				coroutine.resumeAt = Time.now + wait.seconds;
			return true;
		}

		internal static void Wake (GameObject go)
		{
			foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour> ().ToArray ())
				if (!script.awoken && !script.destroyed && go.activeInHierarchy) {
					script.awoken = true;
					Call (script, "Awake", null);
				}
			foreach (Transform child in go.transform.children.ToArray ())
				if (child.gameObject.activeInHierarchy)
					Wake (child.gameObject);
		}

		/// <summary>Calls a script's method by name, private or public, with or without its parameter.</summary>
		internal static bool Call (MonoBehaviour script, string name, object value)
		{
			MethodInfo method;
			if (!methods.TryGetValue ((script.GetType (), name), out method)) {
				for (Type type = script.GetType (); method == null && type != typeof (MonoBehaviour); type = type.BaseType)
					method = type.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault (m => m.Name == name && m.GetParameters ().Length <= 1);
				methods [(script.GetType (), name)] = method;
			}
			if (method == null)
				return false;
			object result = null;
			try {
				result = method.Invoke (script, method.GetParameters ().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
			}
			// Any message whose method returns an IEnumerator is started as a coroutine here,
			// Update included. Unity rejects Update as a coroutine and logs an error.
			if (result is IEnumerator)
				script.StartCoroutine ((IEnumerator)result);
			return true;
		}

		// The inspector's defaults: empty strings and arrays, and new [Serializable] class objects.
		internal static void FillDefaults (object target)
		{
			foreach (FieldInfo field in target.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public)) {
				Type type = field.FieldType;
				if (field.GetValue (target) != null)
					continue;
				if (type == typeof (string))
					field.SetValue (target, string.Empty);
				else if (type.IsArray)
					field.SetValue (target, Array.CreateInstance (type.GetElementType (), 0));
				else if (type.IsClass && type.IsDefined (typeof (SerializableAttribute), false) && !typeof (Delegate).IsAssignableFrom (type) && !typeof (Object).IsAssignableFrom (type)) {
					object value = Activator.CreateInstance (type);
					FillDefaults (value);
					field.SetValue (target, value);
				}
			}
		}

		// Copies a hierarchy; scripts are built anew and get the original's public fields, with
		// references into the hierarchy pointed at the copies.
		internal static GameObject Clone (GameObject original, Vector3? position = null, Quaternion? rotation = null)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject copy = CopyTree (original, map);
			copy.name = original.name + "(Clone)";
			copy.transform.localPos = position ?? original.transform.position;
			copy.transform.localRot = rotation ?? original.transform.rotation;
			// Only public fields carry over, so a private [SerializeField] field starts at its
			// default. Unity's Instantiate copies such fields.
			foreach (KeyValuePair<Object, Object> pair in map.Where (p => p.Key is MonoBehaviour))
				foreach (FieldInfo field in pair.Key.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public))
					field.SetValue (pair.Value, Remap (field.GetValue (pair.Key), map));
			if (copy.activeInHierarchy)
				Wake (copy);
			return copy;
		}

		static GameObject CopyTree (GameObject original, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject (original.name) { active = original.active };
			map [original] = copy;
			map [original.transform] = copy.transform;
			copy.transform.localPos = original.transform.localPos;
			copy.transform.localRot = original.transform.localRot;
			copy.transform.scale = original.transform.scale;
			foreach (Component component in original.components.Where (c => !(c is Transform))) {
				Component clone = component is MonoBehaviour ? (Component)Activator.CreateInstance (component.GetType ()) : component.Copy ();
				clone.gameObject = copy;
				copy.components.Add (clone);
				map [component] = clone;
			}
			foreach (Transform child in original.transform.children) {
				Transform childCopy = CopyTree (child.gameObject, map).transform;
				childCopy.parentTransform = copy.transform;
				copy.transform.children.Add (childCopy);
			}
			return copy;
		}

		static object Remap (object value, Dictionary<Object, Object> map)
		{
			Array array = value as Array;
			if (array != null) {
				Array copy = (Array)array.Clone ();
				for (int index = 0; index < copy.Length; index ++)
					copy.SetValue (Remap (copy.GetValue (index), map), index);
				return copy;
			}
			Object o = value as Object;
			return o is object && map.ContainsKey (o) ? map [o] : value;
		}

		static void DestroyNow (Object target)
		{
			if (target.destroyed)
				return;
			GameObject go = target as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform.children.ToArray ())
					DestroyNow (child.gameObject);
				foreach (Component component in go.components.ToArray ())
					DestroyNow (component);
				if ((object)go.transform.parentTransform != null)
					go.transform.parentTransform.children.Remove (go.transform);
				objects.Remove (go);
			} else {
				Component component = (Component)target;
				MonoBehaviour script = component as MonoBehaviour;
				if (script != null && script.awoken)
					Call (script, "OnDestroy", null);
				component.gameObject.components.Remove (component);
			}
			target.destroyed = true;
		}

		static void LoadLevelNow ()
		{
			string level = Application.levelToLoad;
			Application.levelToLoad = null;
			foreach (GameObject go in objects.ToArray ())
				if (!go.destroyed && !go.transform.root.gameObject.keep)
					DestroyNow (go);
			Application.loadedLevelName = level;
			if (!Application.levels.Contains (level))
				Application.levels.Add (level);
			if (onLevelLoad != null)
				onLevelLoad (level);
			foreach (GameObject go in objects.Where (go => go.transform.root.gameObject.keep && go.activeInHierarchy).ToList ())
				go.SendMessage ("OnLevelWasLoaded", Application.levels.IndexOf (level), SendMessageOptions.DontRequireReceiver);
		}
	}
}
