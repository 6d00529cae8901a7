/*
 * Covers resource loading by path, object pooling, particle auto-destroy and collision forwarding.
 * Prefab registers a built object with the host as an asset under a path, which these components
 * then load. Errors are checked through the captured console log.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PrefabTests : Scene
{
	[Fact]
	public void PrefabSelectionLoadsSavedThenDefaultThenNull ()
	{
		Prefab<Transform> ("icons/Star");
		Prefab<Transform> ("icons/Moon");
		// With nothing saved, loading the bare path fails and is logged, then path plus default
		// name, "icons/Moon", is loaded.
		Assert.Equal ("Moon", PrefabSelection.Load ("icons/", "Moon").name);
		Assert.Contains ("PrefabSelection: Load() resource not found 'icons/'.  Loading default...", log.ToString ());
		PrefabSelection.Save ("icons/", "Star");
		// A saved choice beats the default.
		Assert.Equal ("Star", PrefabSelection.Load ("icons/", "Moon").name);
		// When even the combined path "none/Moon" is missing, Load returns null and logs an error.
		Assert.Null (PrefabSelection.Load ("none/", "Moon"));
		Assert.Contains ("Error: PrefabSelection: Load() unable to load default resource 'none/Moon'", log.ToString ());
	}

	[Fact]
	public void PrefabLoaderInstantiatesAndReloadReplacesTheInstance ()
	{
		Prefab<Transform> ("icons/Star");
		PrefabLoader loader = Make<PrefabLoader> ("l", l => { l.resourcesPath = "icons/"; l.defaultPrefabName = "Star"; });
		// The instance exists straight after Make, so it is created on activation with no frame
		// needed.
		GameObject first = loader.prefabInstance;
		Assert.Equal ("Star(Clone)", first.name);
		first.transform.position = new Vector3 (1, 2, 3);
		first.transform.eulerAngles = new Vector3 (0, 90, 0);
		loader.Reload (true, true);
		Run (0.02f);
		// The old instance is gone only after a frame, because Unity defers destruction.
		Assert.False (first);
		Near (new Vector3 (1, 2, 3), loader.prefabInstance.transform.position);
		Assert.Equal (90, loader.prefabInstance.transform.eulerAngles.y, 3);
		// Without arguments, Reload doesn't carry the old pose over, so the new copy sits at the
		// origin.
		loader.Reload ();
		Near (Vector3.zero, loader.prefabInstance.transform.position);
	}

	[Fact]
	public void PrefabLoaderRandomPicksFromFolderAndKeepsInstanceWhenEmpty ()
	{
		Prefab<Transform> ("icons/Star");
		Prefab<Transform> ("icons/Moon");
		// With randomize on, the path is treated as a folder and one of its assets is picked.
		PrefabLoader loader = Make<PrefabLoader> ("l", l => { l.resourcesPath = "icons"; l.randomize = true; });
		GameObject instance = loader.prefabInstance;
		Assert.Contains (instance.name, new[] { "Star(Clone)", "Moon(Clone)" });
		loader.resourcesPath = "empty";
		loader.Reload ();
		Run (0.02f);
		Assert.Contains ("Error: PrefabLoader: load random object failed", log.ToString ());
		// A failed random load keeps the current instance alive and in place.
		Assert.True (instance);
		Assert.Same (instance, loader.prefabInstance);
	}

	[Fact]
	public void PoolHandsBackReturnedObjectsBeforeMakingCopies ()
	{
		// The prefab's scale of 2 is what the pool restores on objects it hands back.
		Transform prefab = Prefab<Transform> ("p/Star", t => t.localScale = new Vector3 (2, 2, 2));
		GameObjectPool pool = Make<GameObjectPool> ("StarPool", p => p.prefab = prefab.gameObject);
		GameObject star = pool.GetNextObject ();
		Assert.Same (pool, star.GetComponent<PooledGameObject> ().parentPool);
		star.transform.localScale = new Vector3 (5, 5, 5);
		// Returning an object deactivates it and parents it under the pool.
		star.GetComponent<PooledGameObject> ().ReturnToPool ();
		Assert.False (star.activeSelf);
		Assert.Same (pool.transform, star.transform.parent);
		Assert.Same (star, pool.GetNextObject ());
		Assert.True (star.activeSelf);
		// The scale changed to 5 is reset to the prefab's 2 on reuse.
		Assert.Equal (new Vector3 (2, 2, 2), star.transform.localScale);
		// With the pool now empty, a new copy is made.
		Assert.NotSame (star, pool.GetNextObject ());
	}

	[Fact]
	public void ParticleSystemAutoDestroyWaitsForDurationAndLifetime ()
	{
		ParticleSystemAutoDestroy fx = Make<ParticleSystemAutoDestroy> ("fx", f => {
			ParticleSystem system = f.gameObject.AddComponent<ParticleSystem> ();
			// The effect should last duration plus lifetime, 1 + 0.5 = 1.5 s, so it is alive at
			// 1.4 s and gone by 1.6 s.
			system.duration = 1; system.startLifetime = 0.5f;
		});
		Run (1.4f);
		Assert.True (fx.gameObject);
		Run (0.2f);
		Assert.False (fx.gameObject);
	}

	/// <summary>
	/// Wraps a collider on a new, named object in a Collision to send as a message.
	/// </summary>
	static Collision Hit (string name) { return new Collision (new GameObject (name).AddComponent<Collider> ()); }

	[Fact]
	public void DeactivateCollidersMatchesNamesOrTakesAll ()
	{
		// "Ball" matches "RedBall" by substring, while "Box" doesn't match and stays active.
		DeactivateColliders some = Make<DeactivateColliders> ("d", d => d.targetNames = new[] { "Ball" });
		Collision ball = Hit ("RedBall"), box = Hit ("Box");
		some.gameObject.SendMessage ("OnCollisionEnter", ball);
		some.gameObject.SendMessage ("OnCollisionEnter", box);
		Assert.False (ball.gameObject.activeSelf);
		Assert.True (box.gameObject.activeSelf);
		// A component with no target names deactivates anything it hits.
		Make<DeactivateColliders> ("all").gameObject.SendMessage ("OnCollisionEnter", box);
		Assert.False (box.gameObject.activeSelf);
	}

	/// <summary>
	/// Records each forwarded message. The enter and trigger-exit entries include the source and
	/// incoming collider names.
	/// </summary>
	public class Receiver : MonoBehaviour
	{
		public List<string> got = new List<string> ();
		void OnRemoteCollisionEnter (ColliderNotify.ColliderNotifyData d) { got.Add ("CollisionEnter " + d.source.name + " " + d.incomingCollider.name); }
		void OnRemoteCollisionStay (ColliderNotify.ColliderNotifyData d) { got.Add ("CollisionStay"); }
		void OnRemoteCollisionExit (ColliderNotify.ColliderNotifyData d) { got.Add ("CollisionExit"); }
		void OnRemoteTriggerEnter (ColliderNotify.ColliderNotifyData d) { got.Add ("TriggerEnter"); }
		void OnRemoteTriggerStay (ColliderNotify.ColliderNotifyData d) { got.Add ("TriggerStay"); }
		void OnRemoteTriggerExit (ColliderNotify.ColliderNotifyData d) { got.Add ("TriggerExit " + d.source.name + " " + d.incomingCollider.name); }
	}

	[Fact]
	public void ColliderNotifyForwardsOnlyEnabledEvents ()
	{
		Receiver receiver = Make<Receiver> ("r");
		// Only trigger exit is set here, yet collision enter is forwarded too, so that flag is on
		// without being set.
		ColliderNotify notify = Make<ColliderNotify> ("n", n => { n.objectToNotify = receiver.gameObject; n.notifyOnTriggerExit = true; });
		Collision other = Hit ("other");
		foreach (string e in new[] { "Enter", "Stay", "Exit" }) {
			// Collision messages carry a Collision, trigger messages a Collider.
			notify.gameObject.SendMessage ("OnCollision" + e, other);
			notify.gameObject.SendMessage ("OnTrigger" + e, other.collider);
		}
		Assert.Equal (new[] { "CollisionEnter n other", "TriggerExit n other" }, receiver.got);
	}
}
