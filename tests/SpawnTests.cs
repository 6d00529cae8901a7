/*
 * Checks components that fill the scene with copies, comparing spawn counts and placement with the
 * numbers in their setup. PrefabSpawnManager also has static calls that act on every manager and
 * its spawns at once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpawnTests : Scene
{
	[Fact]
	public void CloneContainerCopiesItsFirstChildAtOffsets ()
	{
		CloneContainer container = Make<CloneContainer> ("c", c => {
			c.cloneCount = 3; c.offset = new Vector3 (1, 0, 2);
			// Clones are taken from this child at x 5, each offset by its index: clone 3 lands at
			// (5 + 3, 0, 2·3) = (8, 0, 6).
			new GameObject ("item") { transform = { parent = c.transform, position = new Vector3 (5, 0, 0) } };
		});
		Run (0.02f);
		Assert.Equal (4, container.transform.childCount);
		for (int index = 1; index <= 3; index ++)
			Near (new Vector3 (5 + index, 0, 2 * index), container.transform.GetChild (index).position);
	}

	[Fact]
	public void TileRepeatFillsTheGridOnceWithoutRepeating ()
	{
		Transform floor = new GameObject ("floor").transform;
		TileRepeat tile = Make<TileRepeat> ("tile", t => {
			t.repeatCount = 1;
			// The tile's size is bounds times scale, 2·2 = 4 on x and 3·2 = 6, laid along z.
			// Repeat count 1 gives a 3 by 3 grid of 9 copies under floor, one of them at (-4, 0,
			// 6).
			t.gameObject.AddComponent<MeshFilter> ().mesh = new Mesh { bounds = new Bounds (Vector3.zero, new Vector3 (2, 3, 0)) };
			t.transform.localScale = new Vector3 (2, 2, 1);
		}, floor);
		Run (0.1f);
		Assert.Equal (9, floor.childCount);
		// Only one TileRepeat remains, so the copies don't repeat again.
		Assert.Single (Object.FindObjectsOfType<TileRepeat> ());
		Assert.Contains (floor.Cast<Transform> (), t => t.position == new Vector3 (-4, 0, 6));
	}

	static GameObject[] Prefabs (params string[] names)
	{
		return names.Select (n => Prefab<Transform> ("p/" + n).gameObject).ToArray ();
	}

	[Fact]
	public void PrefabSpawnManagerSpawnsInsideTheBoxAndWrapsAround ()
	{
		PrefabSpawnManager manager = Make<PrefabSpawnManager> ("m", m => {
			// The box is centred at x 10, so x must fall in 10 ± 5 = 5 to 15 and z in -2 to 2.
			m.gameObjectArray = Prefabs ("a", "b"); m.spawnCount = 6; m.spawnCenter = new Vector3 (10, 0, 0);
			m.xMin = -5; m.xMax = 5; m.zMin = -2; m.zMax = 2; m.rotateSpawns180 = true;
		});
		Run (0.02f);
		Transform[] spawned = manager.transform.Cast<Transform> ().ToArray ();
		Assert.Equal (6, spawned.Length);
		Assert.All (spawned, s => Assert.InRange (s.position.x, 5, 15));
		Assert.All (spawned, s => Assert.InRange (s.position.z, -2, 2));
		Assert.All (spawned, s => Assert.Equal (180, s.eulerAngles.y, 3));
		// Past xMax and below zMin, the spawn wraps to the opposite edges: x to 5 and z to 2.
		spawned [0].position = new Vector3 (16, 0, -3);
		Run (0.02f);
		Assert.Equal (new Vector3 (5, 0, 2), spawned [0].position);
		// After one spawn is destroyed, the others keep wrapping on later frames.
		Object.Destroy (spawned [0].gameObject);
		spawned [1].position = new Vector3 (16, 0, 0);
		Run (0.04f);
		Assert.Equal (5, spawned [1].position.x);
		// Without prefabs nothing spawns, and the error names the manager.
		PrefabSpawnManager empty = Make<PrefabSpawnManager> ("none", m => m.spawnCount = 2);
		Run (0.04f);
		Assert.Equal (0, empty.transform.childCount);
		Assert.Contains ("Error: PrefabSpawnManager 'none' has no game objects to spawn!", log.ToString ());
	}

	[Fact]
	public void PrefabSpawnManagerSequenceShuffleAndGroupMoves ()
	{
		PrefabSpawnManager manager = Make<PrefabSpawnManager> ("m", m => {
			// Sequential X spreads five spawns evenly over 0 to 10 in steps of 10 / 5 = 2.
			m.gameObjectArray = Prefabs ("a", "b"); m.spawnCount = 5; m.xMin = 0; m.xMax = 10; m.zMax = 1;
			m.spawnSequentiallyX = true; m.isSelectionOrderRandom = true;
		});
		PrefabSpawnManager other = Make<PrefabSpawnManager> ("o", m => { m.gameObjectArray = manager.gameObjectArray; m.spawnCount = 1; m.xMax = 1; });
		Run (0.02f);
		Transform[] spawned = manager.transform.Cast<Transform> ().Concat (other.transform.Cast<Transform> ()).ToArray ();
		Assert.Equal (new float[] { 0, 2, 4, 6, 8 }, spawned.Take (5).Select (s => s.position.x));
		Assert.Equal (3, spawned.Take (5).Count (s => s.name == "a(Clone)"));
		Vector3[] before = spawned.Select (s => s.position).ToArray ();
		// Both managers start at the origin, so moving them to (0, 0, 0.5) plus the (0, 1, 0)
		// offset shows up as a shift of (0, 1, 0.5) on every spawn of either manager.
		PrefabSpawnManager.MoveAllOffset (new Vector3 (0, 1, 0));
		PrefabSpawnManager.MoveAllTo (new Vector3 (0, 0, 0.5f));
		for (int index = 0; index < spawned.Length; index ++)
			Near (before [index] + new Vector3 (0, 1, 0.5f), spawned [index].position);
		PrefabSpawnManager.UpdateCenters (new Vector3 (100, 0, 0));
		Assert.Equal (new Vector3 (100, 0, 0), other.spawnCenter);
		int[] values = { 1, 2, 3, 4, 5, 6 };
		// RandomizeArray shuffles in place, keeping the same elements.
		PrefabSpawnManager.RandomizeArray (values);
		Assert.Equal (new[] { 1, 2, 3, 4, 5, 6 }, values.OrderBy (v => v));
	}
}
