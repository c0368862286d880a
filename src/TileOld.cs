/*
 * Serializable tile record that holds the type both as an int and as a Main.TileType, plus a
 * typeExcludedPaths value, build type, rotation, info and grid position.
 */
using UnityEngine;

[System.Serializable]
public class TileOld
{
	public int x;
	public int y;
	public int typeInt;
	public Main.TileType typeText;
	public int typeExcludedPaths;
	public int buildType;
	public int rotation;
	public int info;

	public TileOld(int x, int y, int typeInt, Main.TileType typeText, int typeExcludedPaths, int buildType, int rotation, int info)
	{
		this.x = x;
		this.y = y;
		this.typeInt = typeInt;
		this.typeText = typeText;
		this.typeExcludedPaths = typeExcludedPaths;
		this.buildType = buildType;
		this.rotation = rotation;
		this.info = info;
	}
}
