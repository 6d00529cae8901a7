/*
 * Copies this object into a square grid on X and Z around itself, spaced by mesh bounds times
 * local scale, with each copy sharing this object's parent.
 */
using UnityEngine;


public class TileRepeat : MonoBehaviour
{
	public int repeatCount = 5;
	
	void Start()
	{
		Bounds bounds = GetComponent<MeshFilter>().mesh.bounds;
		// Each axis runs from -repeatCount to repeatCount, so 5 gives 11 by 11 cells and 120
		// copies, skipping the center.
		for( int x = -repeatCount; x <= repeatCount; x ++ )
		{
			for( int z = -repeatCount; z <= repeatCount; z++ )
			{
				if( x != 0 || z != 0 )
				{
					Vector3 position = transform.position;
					// The Z step uses the mesh's Y size and Y scale.
					position += new Vector3( x * bounds.size.x * transform.localScale.x, 0, z * bounds.size.y * transform.localScale.y );
					GameObject newTile = Instantiate(gameObject, position, transform.rotation) as GameObject;

					// destroy script to avoid infinite loop
					Destroy(newTile.GetComponent<TileRepeat>());
					newTile.transform.parent = transform.parent;
				}
			}
		}
	}
}
