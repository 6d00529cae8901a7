// Stand-in for the Unity engine: objects, components, scripts, game objects and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object counts as null, as in the engine.
		internal static bool IsNull (Object o) { return (object)o == null || o.destroyed; }

		public static implicit operator bool (Object o) { return !IsNull (o); }
		public static bool operator == (Object a, Object b) { return IsNull (a) && IsNull (b) || (object)a == (object)b && !IsNull (a); }
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object other) { return other is Object && this == (Object)other; }
		public override int GetHashCode () { return base.GetHashCode (); }

		/// <summary>
		/// This stub casts to GameObject, so passing a component throws; Unity also clones a
		/// component by cloning its game object.
		/// </summary>
		public static Object Instantiate (Object original) { return Host.Clone ((GameObject)original); }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			return Host.Clone ((GameObject)original, position, rotation);
		}

		public static void Destroy (Object obj, float t = 0) { Host.destroys.Add (new KeyValuePair<Object, double> (obj, Time.now + t)); }

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.keep = true;
		}

		public static Object[] FindObjectsOfType (Type type)
		{
			List<Component> found = Host.objects.Where (go => go.activeInHierarchy).SelectMany (go => go.components).Where (c => type.IsInstanceOfType (c)).ToList ();
			Array array = Array.CreateInstance (type, found.Count);
			for (int index = 0; index < found.Count; index ++)
				array.SetValue (found [index], index);
			return (Object[])array;
		}

		public static T[] FindObjectsOfType<T> () where T : Object { return (T[])FindObjectsOfType (typeof (T)); }
		public static Object FindObjectOfType (Type type) { return FindObjectsOfType (type).FirstOrDefault (); }
		public static T FindObjectOfType<T> () where T : Object { return (T)FindObjectOfType (typeof (T)); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T> (); }

		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }
		public GUIText guiText { get { return gameObject.guiText; } }
		public AudioSource audio { get { return gameObject.audio; } }

		internal virtual Component Copy () { return (Component)MemberwiseClone (); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field in this stub, so changing it calls no OnEnable or OnDisable, unlike
		/// Unity's enabled property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine };
			if (Host.Step (coroutine))
				Host.routines.Add (coroutine);
			return coroutine;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;
		internal long tick;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		internal bool active = true, keep, isPrefab;

		public GameObject () : this ("New Game Object") { }

		public GameObject (string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add (transform);
			Host.objects.Add (this);
		}

		Transform ownTransform;

		// A destroyed object's members throw, as in the engine.
		public Transform transform
		{
			get { if (destroyed) throw new NullReferenceException ("The GameObject '" + name + "' has been destroyed but is still accessed."); return ownTransform; }
			private set { ownTransform = value; }
		}
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return !isPrefab && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			bool wasActive = activeInHierarchy;
			active = value;
			if (!wasActive && activeInHierarchy)
				Host.Wake (this);
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }

		/// <summary>
		/// This stub looks only in the UnityEngine namespace, so a script class name gives a null
		/// type and throws; Unity's string overload also found scripts.
		/// </summary>
		public Component AddComponent (string className) { return AddComponent (Type.GetType ("UnityEngine." + className)); }

		Component AddComponent (Type type)
		{
			Component component = (Component)Activator.CreateInstance (type);
			if (component is MonoBehaviour)
				Host.FillDefaults (component);
			component.gameObject = this;
			components.Add (component);
			if (activeInHierarchy)
				Host.Wake (this);
			return component;
		}

		public T GetComponent<T> () where T : Component { return components.OfType<T> ().FirstOrDefault (); }

		public void SendMessage (string methodName, SendMessageOptions options) { SendMessage (methodName, null, options); }

		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour> ().ToArray ())
				received |= Host.Call (script, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find (string name)
		{
			return Host.objects.FirstOrDefault (go => go.activeInHierarchy && go.name == name);
		}

		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public Collider collider { get { return GetComponent<Collider> (); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem> (); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture> (); } }
		public GUIText guiText { get { return GetComponent<GUIText> (); } }
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 localPos, scale = Vector3.one;
		internal Quaternion localRot = Quaternion.identity;
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler (value); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation (value); } }

		public Vector3 position
		{
			get { return parent == null ? localPos : parent.TransformPoint (localPos); }
			set { localPos = parent == null ? value : parent.InverseTransformPoint (value); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRot : parent.rotation * localRot; }
			set { localRot = parent == null ? value : Quaternion.Inverse (parent.rotation) * value; }
		}

		internal Vector3 lossyScale { get { return parent == null ? scale : Vector3.Scale (parent.lossyScale, scale); } }

		internal Vector3 TransformPoint (Vector3 point)
		{
			Vector3 p = localPos + localRot * Vector3.Scale (scale, point);
			return parent == null ? p : parent.TransformPoint (p);
		}

		internal Vector3 InverseTransformPoint (Vector3 point)
		{
			Vector3 p = Quaternion.Inverse (localRot) * ((parent == null ? point : parent.InverseTransformPoint (point)) - localPos);
			return new Vector3 (p.x / scale.x, p.y / scale.y, p.z / scale.z);
		}

		// Setting the parent keeps the world position, rotation and scale.
		public Transform parent
		{
			get { return parentTransform ? parentTransform : null; }
			set
			{
				bool wasActive = gameObject.activeInHierarchy;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if ((object)parentTransform != null)
					parentTransform.children.Remove (this);
				parentTransform = value ? value : null;
				if (parentTransform != null)
					parentTransform.children.Add (this);
				position = p;
				rotation = r;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				scale = new Vector3 (s.x / ps.x, s.y / ps.y, s.z / ps.z);
				if (!wasActive && gameObject.activeInHierarchy)
					Host.Wake (gameObject);
			}
		}

		public Transform root { get { return parent == null ? this : parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children [index]; }
		/// <summary>
		/// This stub matches direct children only; Unity's Find also follows paths such as "a/b".
		/// </summary>
		public Transform Find (string name) { return children.FirstOrDefault (child => child.name == name); }
		public Transform FindChild (string name) { return Find (name); }
		public IEnumerator GetEnumerator () { return children.ToArray ().GetEnumerator (); }

		public void LookAt (Transform target) { LookAt (target.position); }
		public void LookAt (Vector3 worldPosition) { rotation = Quaternion.LookRotation (worldPosition - position); }
	}
}
