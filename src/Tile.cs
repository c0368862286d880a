/*
 * Serializable record of one map tile: its grid position, tile type, build variant, rotation and
 * info value.
 */
using UnityEngine;

[System.Serializable]
public class Tile
{
	public int x;
	public int y;
	public int tileType;
	public int buildType;
	public int rotation;
	public int info;

	public Tile(int x, int y, int tileType, int buildType, int rotation, int info)
	{
		this.x = x;
		this.y = y;
		this.tileType = tileType;
		this.buildType = buildType;
		this.rotation = rotation;
		this.info = info;
	}
}
