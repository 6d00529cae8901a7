using UnityEngine;
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

// load xml from resources and convert xml values
public class XmlFileManager : MonoBehaviour
{
	/// <summary>
	/// Must match the wrap width used by GetNodeAsString callers.
	/// </summary>
	const int WrapTextLength = 65;		// max width of text wrapping used in GetNodeAsString()

	// Load xml document from resource folder
	public static XmlDocument LoadXmlResource(string filename)
	{
		// load resource
		TextAsset ta = Resources.Load(filename) as TextAsset;
		if( ta == null)
		{
			Debug.LogError("ERROR: XmlFileManager:LoadFile file '" + filename + "' not found.");
			return null;
		}
		
		// convert to xml
		XmlDocument doc = new XmlDocument();
		// A null XmlResolver stops external entities and DTDs from being fetched while resources
		// load.
		doc.XmlResolver = null;
		doc.LoadXml( ta.text);
		return doc;
	}
	
	// returns how many nodes are in the document
	public static int GetNodeCount(XDocument xmldoc, string prefix, string nodeName)
	{
		// Counts the elements named prefix + nodeName.
		var descendents = xmldoc.Descendants(prefix + nodeName);
		return descendents.Count();
	}
	
	// return a nodeName inner value that's passed in via a string xmlDoc
	public static string GetNodeAsString(XDocument xmldoc, string prefix, string nodeName, int nodeIndex = 0 )
	{
		var descendents = xmldoc.Descendants(prefix + nodeName);
		// Throws if nodeIndex is past the number of matching elements.
		return WrapText(descendents.ElementAt(nodeIndex).Value, WrapTextLength);	// long lines need to be wrapped
	}
	
	public static string WrapText(string sentence, int maxLength=10)
	{
		string[] words = sentence.Split(' ');
		System.Text.StringBuilder newSentence = new System.Text.StringBuilder();
		
		string line = "";
		foreach(string word in words)
		{   
			if((line + word).Length>maxLength)
			{
				newSentence.AppendLine(line);
				line = "";
			}
			
			line += string.Format("{0} ", word);
		}
		
		if(line.Length > 0)
		    newSentence.AppendLine(line);
		

		return newSentence.ToString();
	}
	
	public static Vector3 GetVector3FromNode(XElement node)
	{
		// Exactly three space-separated numbers are expected, as written by GetNodeFromVector3.
		// float.Parse uses the current culture, and so does the ToString on save.
		string[] values = node.Value.Split(' ');
		if( values.Length != 3)
		{
			Debug.LogError("GetVector3FromNode failed for " + node.Name + " : " + node.Value );
			return Vector3.zero;
		}
		return new Vector3(float.Parse (values[0]), float.Parse (values[1]), float.Parse (values[2]));
	}
	
	public static Vector3 GetVector3FromNode(XmlNode node)
	{
		string[] values = node.InnerText.Split(' ');
		if( values.Length != 3)
		{
			Debug.LogError("GetVector3FromNode failed for " + node.Name + " : " + node.InnerText );
			return Vector3.zero;
		}
		return new Vector3(float.Parse (values[0]), float.Parse (values[1]), float.Parse (values[2]));
	}
	
	// get a new XmlNode with vector as string inside with three spaces
	public static XmlNode GetNodeFromVector3(XmlDocument xmlDoc, string nodeName, Vector3 vector)
	{
		XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, nodeName, string.Empty);
		// The format is "x y z" with single spaces. Example: (1.5, 0, -2) becomes "1.5 0 -2".
		node.InnerText = vector.x.ToString()  + " " + vector.y.ToString()  + " " + vector.z.ToString();
		return node;
	}
}
