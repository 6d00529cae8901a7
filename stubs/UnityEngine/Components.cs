// Stand-in for the Unity engine: components with plain state; nothing is rendered, played or simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture
	{
		Color[] pixels;
		int width;

		public Texture2D (int width, int height) { this.width = width; pixels = new Color[width * height]; }

		public void SetPixel (int x, int y, Color color) { pixels [y * width + x] = color; }
		/// <summary>
		/// This stub leaves Apply empty, whereas Unity's Apply uploads the pixels set by SetPixel
		/// to the graphics card.
		/// </summary>
		public void Apply () { }
	}

	public class Material : Object
	{
		internal Dictionary<string, object> properties = new Dictionary<string, object> ();

		public Color color { get { return GetColor ("_Color"); } set { SetColor ("_Color", value); } }
		public Texture mainTexture { get { return properties.TryGetValue ("_MainTex", out object t) ? (Texture)t : null; } set { properties ["_MainTex"] = value; } }
		public bool HasProperty (string propertyName) { return properties.ContainsKey (propertyName); }
		public void SetColor (string propertyName, Color color) { properties [propertyName] = color; }
		public Color GetColor (string propertyName) { return properties.TryGetValue (propertyName, out object c) ? (Color)c : new Color (0, 0, 0, 0); }
	}

	public class Renderer : Component
	{
		public Material[] materials = { new Material () };
		/// <summary>
		/// Returns the stored entry as it is, whereas reading material in Unity hands each renderer
		/// its own instance of the shared material.
		/// </summary>
		public Material material { get { return materials [0]; } set { materials [0] = value; } }

		// Each copy gets its own materials, as the engine gives each renderer its instances.
		internal override Component Copy ()
		{
			Renderer copy = (Renderer)base.Copy ();
			copy.materials = materials.Select (m => { Material c = new Material { name = m.name }; c.properties = new Dictionary<string, object> (m.properties); return c; }).ToArray ();
			return copy;
		}
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class GUIText : Behaviour
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	// Drawn at the object's position in screen fractions, offset and sized by pixelInset.
	public class GUITexture : Behaviour
	{
		public Color color = new Color (0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture;
		public Rect pixelInset;

		public bool HitTest (Vector3 screenPosition)
		{
			Vector3 p = transform.position;
			return new Rect (p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height).Contains (screenPosition);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Here Play only sets isPlaying, which stays true until Stop or Pause even for a clip that
		/// does not loop. In Unity it turns false once the clip ends.
		/// </summary>
		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
		public void Pause () { isPlaying = false; }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor;
		public int cullingMask = -1;

		/// <summary>
		/// Takes the first Camera found, whereas Unity's Camera.main is the first enabled camera
		/// tagged MainCamera.
		/// </summary>
		public static Camera main { get { return FindObjectOfType<Camera> (); } }

		// screenPoint.z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint (Vector3 screenPoint)
		{
			float halfHeight = Mathf.Tan (fieldOfView * Mathf.Deg2Rad / 2) * screenPoint.z;
			float halfWidth = halfHeight * Screen.width / Screen.height;
			Vector3 local = new Vector3 ((screenPoint.x / Screen.width * 2 - 1) * halfWidth, (screenPoint.y / Screen.height * 2 - 1) * halfHeight, screenPoint.z);
			return transform.position + transform.rotation * local;
		}
	}

	// A box of the given size around its object's origin, in its object's space.
	public class Collider : Component
	{
		public Vector3 size = Vector3.one;

		public Bounds bounds
		{
			get
			{
				Vector3 min = new Vector3 (float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int corner = 0; corner < 8; corner ++) {
					Vector3 local = Vector3.Scale (size / 2, new Vector3 ((corner & 1) * 2 - 1, (corner & 2) - 1, (corner & 4) / 2 - 1));
					Vector3 p = transform.TransformPoint (local);
					min = new Vector3 (Mathf.Min (min.x, p.x), Mathf.Min (min.y, p.y), Mathf.Min (min.z, p.z));
					max = new Vector3 (Mathf.Max (max.x, p.x), Mathf.Max (max.y, p.y), Mathf.Max (max.z, p.z));
				}
				return new Bounds ((min + max) / 2, max - min);
			}
		}

		// A ray that starts inside the box does not hit it.
		public bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			// hitInfo comes back empty whether or not the ray hits, unlike Unity, which fills it
			// in on a hit.
			hitInfo = new RaycastHit ();
			Vector3 a = transform.InverseTransformPoint (ray.origin);
			Vector3 b = transform.InverseTransformPoint (ray.origin + ray.direction * maxDistance);
			float enter = 0, exit = 1;
			float[] from = { a.x, a.y, a.z }, to = { b.x, b.y, b.z }, half = { size.x / 2, size.y / 2, size.z / 2 };
			bool inside = true;
			for (int axis = 0; axis < 3; axis ++) {
				inside &= System.Math.Abs (from [axis]) <= half [axis];
				float d = to [axis] - from [axis];
				if (d == 0) {
					if (System.Math.Abs (from [axis]) > half [axis])
						return false;
					continue;
				}
				float t1 = (-half [axis] - from [axis]) / d, t2 = (half [axis] - from [axis]) / d;
				enter = Mathf.Max (enter, Mathf.Min (t1, t2));
				exit = Mathf.Min (exit, Mathf.Max (t1, t2));
			}
			return !inside && enter <= exit;
		}
	}

	public class Collision
	{
		public Collision (Collider collider) { this.collider = collider; }

		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 velocity;
	}

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class TextAsset : Object
	{
		public TextAsset (string text) { this.text = text; }

		public string text { get; private set; }
	}

	public class ParticleSystem : Component
	{
		public float duration = 5;
		public float startLifetime = 5;
		public float emissionRate = 10;
		public float startSpeed = 5;
		public bool isPlaying { get; private set; }
		internal Dictionary<GameObject, CollisionEvent[]> collisionEvents = new Dictionary<GameObject, CollisionEvent[]> ();

		public struct CollisionEvent
		{
			public Vector3 intersection;
			public Vector3 normal;
			public Collider collider;
		}

		/// <summary>
		/// Nothing is emitted here. Collision events come only from Host.SetCollisionEvents, not
		/// from particles striking colliders as in Unity.
		/// </summary>
		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }

		public int safeCollisionEventSize { get { return collisionEvents.Values.Select (e => e.Length).DefaultIfEmpty ().Max (); } }

		public int GetCollisionEvents (GameObject go, CollisionEvent[] collisionEvents)
		{
			if (!this.collisionEvents.TryGetValue (go, out CollisionEvent[] events))
				return 0;
			int count = System.Math.Min (events.Length, collisionEvents.Length);
			System.Array.Copy (events, collisionEvents, count);
			return count;
		}
	}
}
