using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

public class StickerTests : Scene
{
	static GameObjectPool Pool (string name)
	{
		Transform prefab = Prefab<Transform> ("p/" + name, t => t.localScale = new Vector3 (2, 2, 2));
		return Make<GameObjectPool> (name + "Pool", p => p.prefab = prefab.gameObject);
	}

	static StickyParticles Sticky (string poolName, float rate = 10)
	{
		return Make<StickyParticles> ("sp", s => {
			ParticleSystem system = s.gameObject.AddComponent<ParticleSystem> ();
			system.emissionRate = rate; system.startSpeed = 10; system.Play ();
			s.stickerPoolName = poolName; s.scaleEvenly = true;
		});
	}

	[Fact]
	public void StickyParticlesStickEveryOtherCollisionToTheTarget ()
	{
		// The helper registers a pool named "DotPool", which is the name passed to Sticky on the
		// next line.
		Pool ("Dot");
		StickyParticles sticky = Sticky ("DotPool");
		GameObject car = new GameObject ("Car");
		Collider surface = car.AddComponent<Collider> ();
		var hit = new ParticleSystem.CollisionEvent { intersection = new Vector3 (1, 0, 0), normal = new Vector3 (0, 0, -1), collider = surface };
		// Three identical collision events are queued, but the assertion below expects only two
		// stickers under the car.
		Host.SetCollisionEvents (sticky.particleSystem, car, hit, hit, hit);
		sticky.gameObject.SendMessage ("OnParticleCollision", car);
		Assert.Equal (2, car.transform.childCount);
		Transform sticker = car.transform.GetChild (0);
		// The expected position is the intersection (1,0,0) moved 0.01 along the normal (0,0,-1).
		// The expected forward (0,0,1) is the reverse of the normal.
		Near (new Vector3 (1, 0, -0.01f), sticker.position);
		Near (new Vector3 (0, 0, 1), sticker.forward);
		// The prefab scale is 2 on every axis. Because scaleEvenly is set, x and y must match even
		// if the size varies within the range.
		Assert.InRange (sticker.localScale.x, 1, 4);
		Assert.Equal (sticker.localScale.x, sticker.localScale.y);
		// No pool is named "None", so the lookup error and the missing-pool error must both appear
		// in the log.
		Sticky ("None").gameObject.SendMessage ("OnParticleCollision", car);
		Assert.Contains ("Error: ERROR: StickyParticles could not find source object pool named 'None'", log.ToString ());
		Assert.Contains ("Error: StickyParticle OnParticleCollision() does not have a sticker pool!", log.ToString ());
	}

	[Fact]
	public void StickyParticlesReduceThenStopAndReenable ()
	{
		Pool ("Dot");
		StickyParticles sticky = Sticky ("DotPool", 100);
		ParticleSystem system = sticky.particleSystem;
		// Starting from 100, a one-second reduction has brought the rate to about 50 after half a
		// second. The 0.01 call that follows is expected to leave that value unchanged at first.
		sticky.ReduceEmissionsOverTime (1);
		Run (0.5f);
		sticky.ReduceEmissionsOverTime (0.01f);
		Assert.InRange (system.emissionRate, 45, 55);
		// Another 0.6 seconds ends the reduction, so the system has stopped with the rate at or
		// below 1.
		Run (0.6f);
		Assert.False (system.isPlaying);
		Assert.True (system.emissionRate <= 1);
		// A factor of 2 gives back the Sticky baseline of 100 and 10, not double it. A factor of
		// 0.5 later gives 50 and 5.
		sticky.EnableEmissionAtRate (2);
		Assert.Equal (100, system.emissionRate);
		Assert.Equal (10, system.startSpeed);
		Assert.True (system.isPlaying);
		sticky.ReduceEmissionsOverTime (1);
		Run (0.2f);
		// Enabling in the middle of a reduction stops it: 0.2 seconds later the system still plays
		// at the new rate.
		sticky.EnableEmissionAtRate (0.5f);
		Run (0.2f);
		Assert.True (system.isPlaying);
		Assert.Equal (50, system.emissionRate);
		Assert.Equal (5, system.startSpeed);
	}

	[Fact]
	public void StickersSaveRemoveLoadAndClear ()
	{
		GameObjectPool stars = Pool ("Star"), moons = Pool ("Moon");
		GameObject car = new GameObject ("Car");
		car.AddComponent<Rigidbody> ();
		Transform body = new GameObject ("Body") { transform = { parent = car.transform } }.transform;
		Transform door = new GameObject ("Door") { transform = { parent = body, localPosition = new Vector3 (0, 1, 0) } }.transform;
		GameObject star = stars.GetNextObject (), moon = moons.GetNextObject ();
		star.transform.parent = door;
		star.transform.localPosition = new Vector3 (1, 2, 3);
		star.transform.localEulerAngles = new Vector3 (0, 0, 45);
		moon.transform.parent = body;
		GameObject onStar = moons.GetNextObject ();
		onStar.transform.parent = star.transform;
		onStar.transform.localPosition = new Vector3 (0, 0, 1);
		// The car is moved and turned before saving so that the checks after SaveStickers can show
		// its world transform is left as it was.
		car.transform.position = new Vector3 (10, 0, 0);
		car.transform.eulerAngles = new Vector3 (0, 90, 0);
		Sticker.SaveStickers (car, "car");
		Near (new Vector3 (10, 0, 0), car.transform.position);
		Near (new Vector3 (0, 90, 0), car.transform.eulerAngles);
		// Removing stickers returns the star to its pool's transform rather than leaving it on the
		// door.
		Sticker.RemoveAllStickers (car);
		Assert.Equal (0, Sticker.GetStickerCount (car));
		Assert.Same (stars.transform, star.transform.parent);
		// Loading restores all three stickers under their saved parents. This includes the moon
		// nested on the star, with its local position, rotation and prefab scale.
		Sticker.LoadStickers (car, "car");
		Assert.Equal (3, Sticker.GetStickerCount (car));
		Transform loaded = door.Find ("Star(Clone)");
		Near (new Vector3 (0, 0, 1), loaded.Find ("Moon(Clone)").localPosition);
		Near (new Vector3 (1, 2, 3), loaded.localPosition);
		Near (new Vector3 (0, 0, 45), loaded.localEulerAngles);
		Near (new Vector3 (2, 2, 2), loaded.localScale);
		Assert.NotNull (body.Find ("Moon(Clone)"));
		// After the saved data for "car" is cleared, loading brings back no stickers.
		Sticker.ClearStickerFile ("car");
		Sticker.RemoveAllStickers (car);
		Sticker.LoadStickers (car, "car");
		Assert.Equal (0, Sticker.GetStickerCount (car));
	}

	[Fact]
	public void XmlFileManagerLoadsCountsAndWrapsNodes ()
	{
		// Thirty repetitions of "word" make a 149-character line, which forces wrapping.
		string longLine = string.Join (" ", Enumerable.Repeat ("word", 30));
		Host.RegisterAsset ("texts", new TextAsset ("<r><en_line>Hi</en_line><en_line>" + longLine + "</en_line><fr_line>Salut</fr_line></r>"));
		XDocument doc = XDocument.Parse (XmlFileManager.LoadXmlResource ("texts").OuterXml);
		// Only the two "en_line" nodes are counted; "fr_line" has a different prefix.
		int count = XmlFileManager.GetNodeCount (doc, "en_", "line");
		Assert.Equal (2, count);
		string[] lines = Enumerable.Range (0, count).Select (i => XmlFileManager.GetNodeAsString (doc, "en_", "line", i)).ToArray ();
		Assert.Equal ("Hi " + Environment.NewLine, lines [0]);
		Assert.All (lines [1].Split (Environment.NewLine), line => Assert.InRange (line.Length, 0, 66));
		// With width 5, "aa bb" fits on one line and "cc" goes to the next. Each word keeps its
		// trailing space and each line ends with a newline.
		Assert.Equal ("aa bb " + Environment.NewLine + "cc " + Environment.NewLine, XmlFileManager.WrapText ("aa bb cc", 5));
		Assert.Null (XmlFileManager.LoadXmlResource ("none"));
		Assert.Contains ("Error: ERROR: XmlFileManager:LoadFile file 'none' not found.", log.ToString ());
	}

	[Fact]
	public void XmlFileManagerRoundTripsVectorsAndRejectsBadNodes ()
	{
		// The vector is read back through both the XmlNode and the XElement forms of the node.
		XmlNode node = XmlFileManager.GetNodeFromVector3 (new XmlDocument (), "v", new Vector3 (1.5f, 0, -2));
		Assert.Equal (new Vector3 (1.5f, 0, -2), XmlFileManager.GetVector3FromNode (node));
		Assert.Equal (new Vector3 (1.5f, 0, -2), XmlFileManager.GetVector3FromNode (XElement.Parse (node.OuterXml)));
		// With only two numbers in the text, both readers return Vector3.zero and log the node
		// name and its text.
		node.InnerText = "1 2";
		Assert.Equal (Vector3.zero, XmlFileManager.GetVector3FromNode (node));
		Assert.Equal (Vector3.zero, XmlFileManager.GetVector3FromNode (XElement.Parse (node.OuterXml)));
		Assert.Contains ("Error: GetVector3FromNode failed for v : 1 2", log.ToString ());
	}
}
