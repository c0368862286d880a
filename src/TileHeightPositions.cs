/*
 * Serializable pair of a Vector3 array and whether the tile exists.
 */
using UnityEngine;

[System.Serializable]
public class TileHeightPositions
{
	public Vector3[] array;
	public bool tileExists;

	public TileHeightPositions(Vector3[] array, bool tileExists)
	{
		this.array = array;
		this.tileExists = tileExists;
	}
}
