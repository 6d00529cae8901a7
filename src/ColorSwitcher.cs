using UnityEngine;

public class ColorSwitcher : MonoBehaviour {
	public Color[] colorArray;
	public Texture[] textureArray;
	public string[] targetMaterialNames;
	
	public bool randomizeColorAtStart;
	public bool applyToChildren = true;
	public int forceColorIndexAtStart = -1;

	public int currentColorIndex { get; private set; }

	void Start () {
		if (forceColorIndexAtStart >= 0)
			SwitchColor (forceColorIndexAtStart);
		
		if (randomizeColorAtStart)
		{
			// Random.Range with int arguments excludes the maximum, so every index from 0 to count
			// - 1 can be chosen.
			int count = Mathf.Max (colorArray.Length, textureArray.Length);
			SwitchColor (Random.Range (0, count));
		}
	}
	
	public void SwitchColor (int colorIndex)
	{
		//Stop forcing the color in frame 0 (if it happens to have not yet executed) 
		forceColorIndexAtStart = -1;
		randomizeColorAtStart = false;
		
		// An index past the end of either array is skipped for that array, so the colour and
		// texture arrays may differ in length.
		if (colorArray != null  &&  colorArray.Length > colorIndex)
			AssignColorToGameObject (gameObject, colorArray[colorIndex]);
		
		if (textureArray != null  &&  textureArray.Length > colorIndex)
			AssignTextureToGameObject (gameObject, textureArray[colorIndex]);
		
		currentColorIndex = colorIndex;
	}
	
	//Called with SendMessage
	public void Increment ()
	{
		int nextIndex = currentColorIndex + 1;
		
		//Clamp to array length
		int count = Mathf.Max (colorArray.Length, textureArray.Length) - 1;//zero based index
		// Wraps to 0 after the last index of the longer array.
		if (nextIndex > count)
			nextIndex = 0;
		
		SwitchColor (nextIndex);
	}
	
	bool IsASpecifiedMaterial (string name)
	{
		//Look for a name match to specs
		if (targetMaterialNames == null)
			return true;
		
		if (targetMaterialNames.Length == 0)
			return true;
		
		for (int index = 0; index < targetMaterialNames.Length; index ++)
		{
			// Uses substring matching, which also matches names Unity gives instance materials
			// such as an added "(Instance)".
			if (name.Contains (targetMaterialNames[index]))
				return true;
		}
		
		return false;
	}
	
	//Colorizes renderer.material.color (if it exists) or guTexture.color and guiText.color if present
	void AssignColorToGameObject (GameObject targetObject, Color color)
	{
		if (targetObject)
		{
			//Update gui texture
			if (targetObject.guiTexture)
				targetObject.guiTexture.color = color;
			if (targetObject.guiText)
				targetObject.guiText.color = color;
			
			//Update mesh
			if (targetObject.renderer)
			{
				// Renderer.materials gives per-object material instances, so shared materials on
				// other objects stay unchanged.
				for (int index = 0; index < targetObject.renderer.materials.Length; index ++)
				{
					if (IsASpecifiedMaterial (targetObject.renderer.materials[index].name))
					{
						targetObject.renderer.materials[index].color = color;
						if (targetObject.renderer.materials[index].HasProperty ("_TintColor"))
							targetObject.renderer.materials[index].SetColor ("_TintColor", color);
					}
				}
			}
		}
		
		//Colorize the children (may not be necessary, but we have a flag for this somewhere else)
		if (applyToChildren)
		{
			// Recursive children also apply to their own children, so the whole hierarchy below is
			// changed.
			for (int index = 0; index < targetObject.transform.childCount; index ++)
			{
				AssignColorToGameObject (targetObject.transform.GetChild (index).gameObject, color);
			}
		}
	}
	
	//Sets renderer.material.mainTexture (if it exists) or guiTexture.texture if present
	void AssignTextureToGameObject (GameObject targetObject, Texture texture)
	{
		if (targetObject)
		{
			//Update gui texture
			if (targetObject.guiTexture)
				targetObject.guiTexture.texture = texture;
			
			//Update mesh
			if (targetObject.renderer)
			{
				for (int index = 0; index < targetObject.renderer.materials.Length; index ++)
				{
					if (IsASpecifiedMaterial (targetObject.renderer.materials[index].name))
						targetObject.renderer.materials[index].mainTexture = texture;
				}
			}
		}
		
		//Apply to the children (may not be necessary, but we have a flag for this somewhere else)
		if (applyToChildren)
		{
			for (int index = 0; index < targetObject.transform.childCount; index ++)
			{
				AssignTextureToGameObject (targetObject.transform.GetChild (index).gameObject, texture);
			}
		}
	}
}
