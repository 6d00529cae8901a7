using UnityEngine;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.IO;

/// <summary>
/// Saves, restores, counts and removes stickers, meaning any object carrying a PooledGameObject,
/// anywhere in a vehicle's hierarchy. Sticker data is stored as XML in PlayerPrefs under the given
/// key.
/// </summary>
public static class Sticker
{
	private static bool showDebug = false;

	/// <summary>
	/// Stickers are collected first and returned to the pool afterwards, so the hierarchy is not
	/// changed while it is being walked. The root object is included if it has a PooledGameObject.
	/// </summary>
	public static void RemoveAllStickers(GameObject gameObject)
	{
		var removeList = new System.Collections.Generic.List<PooledGameObject>();

		// Children are added before their parent, so nested stickers come first in the list.
		RemoveStickersRecursive(gameObject, removeList);

		foreach( PooledGameObject pooledGameObject in removeList)
		{
			pooledGameObject.ReturnToPool();
		}
	}

	// move PooledGameObject that are Stickers to removeList
	private static void RemoveStickersRecursive(GameObject gameObject, System.Collections.Generic.List<PooledGameObject> removeList)
	{
		// look for PooledGameObjects in children, do this first because we'll actually delete the PooledGameObject and need to 
		//. traverse children before the parent
		foreach( Transform child in gameObject.transform )
		{
			RemoveStickersRecursive(child.gameObject, removeList);
		}

		// Remove sticker from this object
		PooledGameObject pooledGameObject = gameObject.GetComponent<PooledGameObject>();
		if( pooledGameObject )
		{
			removeList.Add (pooledGameObject);
		}
	}
	
	// clear the sticker file equivalent to no stickers
	public static void ClearStickerFile(string stickerFile)
	{
		if( showDebug)
		{
			Debug.Log ("STICKER: ClearStickerFile");
		}
		
		// save player prefs
		PlayerPrefs.SetString(stickerFile, string.Empty );
	}

	
	// append any children nodes with PooledGameObject to the xmlDoc
	// return true if any child node was found
	private static bool SaveStickersRecursive(XmlDocument xmlDoc, XmlNode stickerListNode, Transform transform)
	{
		// Both a sticker's children and the sticker itself are written, so nested stickers are
		// saved too. A sticker is written before its children, so on load their parent exists.
		bool foundAny = false;		// flag to set if a child sticker was saved
		foreach( Transform child in transform )
		{
			// check if this child is a sticker itself, if so append the node to the XML
			PooledGameObject pooledGameObject = child.gameObject.GetComponent<PooledGameObject>();
			if( pooledGameObject )
			{
				foundAny = true;
				
				// Only the parent's name is stored. On load it is matched by name, so two parts
				// with the same name resolve to the first match.
				string parentName = child.parent.name;

				XmlNode stickerNode = xmlDoc.CreateNode(XmlNodeType.Element, "sticker", string.Empty);
				
				// add node for sticker name
				XmlNode nameNode = xmlDoc.CreateNode(XmlNodeType.Element, "name", string.Empty);
				// Pool instances carry "(Clone)" in their name. It is stripped so the name matches
				// the "<name>Pool" lookup in LoadStickers.
				nameNode.InnerText = child.gameObject.name.Replace("(Clone)",string.Empty);
				stickerNode.AppendChild( nameNode );
				
				// add node for localposition
				XmlNode locationNode = XmlFileManager.GetNodeFromVector3(xmlDoc, "position", child.localPosition);
				stickerNode.AppendChild( locationNode );
				
				// add node for localscale
				XmlNode scaleNode = XmlFileManager.GetNodeFromVector3(xmlDoc, "scale", child.localScale);
				stickerNode.AppendChild( scaleNode );

				// add node for rotation, use localeulerangles
				XmlNode rotationNode = XmlFileManager.GetNodeFromVector3(xmlDoc, "rotation", child.localEulerAngles );
				stickerNode.AppendChild( rotationNode );

				// parent name
				XmlNode parentNode = xmlDoc.CreateNode(XmlNodeType.Element, "parent", string.Empty);
				parentNode.InnerText = parentName;
				stickerNode.AppendChild(parentNode);
				
				// append this child node onto the list of stickers
				stickerListNode.AppendChild(stickerNode);
			}

			// check if this child has a child with a sticker, append the sticker node onto stickerlist
			if(SaveStickersRecursive(xmlDoc, stickerListNode, child))
			{
				foundAny = true;
			}
		}
		return foundAny;
	}
	
	// save the stickers currently attached to/within the passed in gameObject to the stickerFile
	public static void SaveStickers(GameObject gameObject, string stickerFile)
	{
		if( showDebug)
		{
			Debug.Log ("STICKER: SaveStickers BEGIN");
		}

		XmlDocument xmlDoc = new XmlDocument();
		XmlNode stickerListNode = xmlDoc.CreateNode(XmlNodeType.Element, "stickerlist", string.Empty);
		
		// turn off the vehicle for saving
		gameObject.rigidbody.isKinematic = true;
		
		// save vehicle orientation, move to zero
		Vector3 vehicleEulerAngles = gameObject.transform.eulerAngles;
		Vector3 vehiclePosition = gameObject.transform.position;
		// Local values are read, so zeroing the root keeps the saved data independent of where the
		// vehicle sits. Save and load must both use this zeroed pose.
		gameObject.transform.eulerAngles = Vector3.zero;
		gameObject.transform.position = Vector3.zero;
		
		// get new children elements in stickerList from all children in this object
		bool foundAny = SaveStickersRecursive(xmlDoc, stickerListNode, gameObject.transform);
		xmlDoc.AppendChild( stickerListNode );

		// save stickerList to PlayerPrefs if any children contain stickers
		if( foundAny )
		{
			if( showDebug)
			{
				Debug.Log ("STICKER Save - writing file");
			}
			// The document root is the <stickerlist> element, holding one <sticker> element per
			// sticker.
			PlayerPrefs.SetString(stickerFile, xmlDoc.OuterXml );
		}
		else
		{
			if( showDebug)
			{
				Debug.Log ("STICKER Save - no stickers - writing empty file");
			}
			PlayerPrefs.SetString(stickerFile, string.Empty );
		}
		
		// reset vehicle orientation
		if( gameObject.transform.eulerAngles.magnitude != 0 )
		{
			Debug.LogError("SaveStickers ERROR: gameobject has rotated while loading! " + gameObject.name + ":" + gameObject.transform.eulerAngles.ToString() );
		}
		
		gameObject.transform.eulerAngles = vehicleEulerAngles;
		gameObject.transform.position = vehiclePosition;
		
		// turn back on physics rigidbody
		gameObject.rigidbody.isKinematic = false;
		if( showDebug)
		{
			Debug.Log ("STICKER: SaveStickers END");
		}
	}

	// find transform of parentName or null if not found
	private static Transform FindTransform(GameObject gameObject, string parentName)
	{
		Transform result = null;

		// find child in children 
		foreach(Transform child in gameObject.transform)
		{
			result = FindTransform(child.gameObject, parentName);
			if( result != null )
			{
				return result;
			}
		}

		// that failed, check if this object has the name we're looking for
		if( result == null && gameObject.name == parentName )
		{
			result = gameObject.transform;
		}
		return result;
	}
	
	// load the stickers from stickerFile and attach to gameObject
	public static void LoadStickers(GameObject gameObject, string stickerFile)
	{
		if( showDebug)
		{
			Debug.Log ("STICKER: LoadStickers BEGIN");
		}

		// check player pref for stickers
		string stickerXmlString = PlayerPrefs.GetString(stickerFile);
		// A missing key also returns an empty string, so "never saved" and "cleared" are handled
		// the same way.
		if( stickerXmlString == string.Empty )
		{
			if( showDebug)
			{
				Debug.Log ("\nSTICKER: LoadStickers END - empty file");
			}
			return;
		}
		
		if( showDebug)
		{
			Debug.Log ("\n-----BEGIN STICKER FILE -----\n" + stickerXmlString + "\n-----END STICKER FILE -----");
		}

		using(StringReader reader = new StringReader(stickerXmlString))
		{
			XDocument xmldoc = XDocument.Load(reader);		
			// load stickers
			// loop from previously saved PlayerPrefs
			var stickerNodes = xmldoc.Descendants("sticker");
			if( stickerNodes == null )
			{
				Debug.Log ("Sticker file contains no stickers");
				return;
			}
			
			// turn off the vehicle for loading
			gameObject.rigidbody.isKinematic = true;
			
			// store where vehicle was - load stickers at 0,0,0
			Vector3 vehiclePosition = gameObject.transform.position;
			Vector3 vehicleEulerAngles = gameObject.transform.eulerAngles;
			gameObject.transform.position = Vector3.zero;
			gameObject.transform.eulerAngles = Vector3.zero;
			
			// loop through each stickerNode in file, instantiate using values, append to list
			foreach( var stickerNode in stickerNodes)
			{
				if(showDebug)
				{
					Debug.Log ("\tNODE: " + stickerNode.Name + ":" + stickerNode.Value );
				}
				string stickerName = string.Empty;
				Vector3 position = Vector3.zero;
				Vector3 localScale = Vector3.zero;
				Vector3 rotation = Vector3.zero;
				// Any field missing from the record keeps its default here: zero position, zero
				// scale (an invisible sticker), zero rotation, and the vehicle root as parent.
				Transform parent = gameObject.transform;

				// load each child node
				var stickerChildren = stickerNode.Descendants();
				foreach( var stickerChild in stickerChildren )
				{
					if(showDebug)
					{
						Debug.Log ("\t\tCHILDNODE: " + stickerChild.Name + ":" + stickerChild.Value );
					}
					
					if( stickerChild.Name == "name" )
					{
						stickerName = stickerChild.Value;
					}
					else if( stickerChild.Name == "position" )
					{
						position = XmlFileManager.GetVector3FromNode(stickerChild);
					}
					else if( stickerChild.Name == "scale" )
					{
						localScale = XmlFileManager.GetVector3FromNode(stickerChild);
					}
					else if( stickerChild.Name == "rotation" )
					{
						rotation = XmlFileManager.GetVector3FromNode(stickerChild);
					}
					else if( stickerChild.Name == "parent" )
					{
						string parentName = stickerChild.Value;
						parent = FindTransform(gameObject, parentName);
						if( parent == null )
						{
							parent = gameObject.transform;		// default to gameobject
						}
					}
					else
					{
						// Reached only for nested <sticker> elements, which are skipped quietly.
						// Other unknown tags are logged.
						if( stickerChild.Name == "sticker" )
						{
							continue;
						}
						Debug.Log ("Unrecognized sticker child: " + stickerChild.Name + " - " + stickerChild.Value);
					}
				}
				
				
				if(stickerName != string.Empty)
				{
					// Pools are located by naming convention, as an object named
					// "<stickerName>Pool" in the scene.
					GameObject stickerPoolGameObject = GameObject.Find(stickerName + "Pool");
					GameObjectPool stickerPool = null;
					if( stickerPoolGameObject )
					{
						stickerPool = stickerPoolGameObject.GetComponent<GameObjectPool>();
					}

					if( !stickerPool )
					{
						Debug.LogError("Vehicle: unable to find sticker pool '" + stickerName + "Pool'");
					}
					else
					{
						GameObject stickerGameObject = stickerPool.GetNextObject();
						stickerGameObject.transform.parent = parent;
						stickerGameObject.transform.localPosition = position;
						stickerGameObject.transform.localEulerAngles = rotation;
						stickerGameObject.transform.localScale = localScale;
					}
				}
			}
			
			// return vehicle to position
			gameObject.transform.position = vehiclePosition;
			
			if( gameObject.transform.eulerAngles.magnitude != 0 )
			{
				Debug.LogError("LoadStickers ERROR: gameobject has rotated while loading! " + gameObject.name + ":" + gameObject.transform.eulerAngles.ToString() );
			}
			gameObject.transform.eulerAngles = vehicleEulerAngles;
			gameObject.rigidbody.isKinematic = false;
		}
		if( showDebug)
		{
			Debug.Log ("STICKER: LoadStickers END");
		}
	}
	
	// recursive - returns how many PooledGameObjects were found
	public static int GetStickerCount(GameObject gameObject)
	{
		int count = 0;
		foreach( Transform child in gameObject.transform )
		{
			count += GetStickerCount(child.gameObject);
		}
		if(gameObject.GetComponent<PooledGameObject>())
		{
			count++;
		}
		return count;
	}
}
