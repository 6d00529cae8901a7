using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene with the game's static state fresh, as after the engine's domain reload.
/// </summary>
public abstract class Scene
{
	protected StringWriter log = new StringWriter ();

	protected Scene ()
	{
		Host.Reset ();
		foreach (Type type in typeof (CameraFade).Assembly.GetTypes ().Where (t => !t.Name.StartsWith ("<"))) {
			foreach (FieldInfo field in type.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where (f => !f.IsLiteral && !f.IsInitOnly))
				field.SetValue (null, field.FieldType.IsValueType ? Activator.CreateInstance (field.FieldType) : null);
			type.TypeInitializer?.Invoke (null, null);
		}
		Console.SetOut (log);
	}

	/// <summary>Builds an object inactive with T on it, lets setup set its fields, then activates it.</summary>
	protected static T Make<T> (string name, Action<T> setup = null, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject (name);
		go.SetActive (false);
		go.transform.parent = parent;
		T component = go.GetComponent<T> () ?? go.AddComponent<T> ();
		setup?.Invoke (component);
		go.SetActive (true);
		return component;
	}

	/// <summary>Registers an object with T on it as a prefab under path.</summary>
	protected static T Prefab<T> (string path, Action<T> setup = null) where T : Component
	{
		return Make<T> (path.Split ('/').Last (), c => { setup?.Invoke (c); Host.RegisterAsset (path, c.gameObject); });
	}

	protected static void Near (Vector3 expected, Vector3 actual, float tolerance = 0.01f)
	{
		Xunit.Assert.True (Vector3.Distance (expected, actual) < tolerance, "expected " + expected + ", got " + actual);
	}

	protected static void Run (float seconds, float frameTime = 0.02f)
	{
		for (int frame = 0; frame < Math.Round (seconds / frameTime); frame ++)
			Host.Frame (frameTime);
	}
}
