using UnityEngine;

/// <summary>
/// Holds the values of the last built tile. The public fields and the Get/Set methods reach the
/// same data with no checks, so any int is stored as given.
/// </summary>
public class CurrentTileInformation : MonoBehaviour
{
	public int x;
	public int y;
	/// <summary>
	/// Nothing here keeps tileType, buildType, rotation or info consistent with one another.
	/// Callers set each one separately.
	/// </summary>
	public int tileType;
	public int buildType;
	public int rotation;
	public int info;

	/// <summary>
	/// Sets the x position of the last build tile
	/// </summary>
	/// <param name="x">x position</param>
	public void SetX(int x)
	{
		this.x = x;
	}

	/// <summary>
	/// Sets the y position of the last build tile
	/// </summary>
	/// <param name="y">y position</param>
	public void SetY(int y)
	{
		this.y = y;
	}

	/// <summary>
	/// Sets the tileType of the last build tile
	/// </summary>
	/// <param name="tileType">tile type</param>
	public void SetTileType(int tileType)
	{
		this.tileType = tileType;
	}

	/// <summary>
	/// Sets the buildType of the last build tile
	/// </summary>
	/// <param name="buildType">build type</param>
	public void SetBuildType(int buildType)
	{
		this.buildType = buildType;
	}

	/// <summary>
	/// Sets the rotation of the last build tile
	/// </summary>
	/// <param name="rotation">rotation</param>
	public void SetRotation(int rotation)
	{
		this.rotation = rotation;
	}

	/// <summary>
	/// Sets the info of the last build tile
	/// </summary>
	/// <param name="info">info</param>
	public void SetInfo(int info)
	{
		this.info = info;
	}

	/// <summary>
	/// Returns the x position of the last build tile
	/// </summary>
	/// <returns>info</returns>
	public int GetX()
	{
		return x;
	}

	/// <summary>
	/// Returns the y position of the last build tile
	/// </summary>
	/// <returns>info</returns>
	public int GetY()
	{
		return y;
	}

	/// <summary>
	/// Returns the tileType of the last build tile
	/// </summary>
	/// <returns>info</returns>
	public int GetTileType()
	{
		return tileType;
	}

	/// <summary>
	/// Returns the buildType of the last build tile
	/// </summary>
	/// <returns>info</returns>
	public int GetBuildType()
	{
		return buildType;
	}

	/// <summary>
	/// Returns the rotation of the last build tile
	/// </summary>
	/// <returns>info</returns>
	public int GetRotation()
	{
		return rotation;
	}

	/// <summary>
	/// Returns the info of the last build tile
	/// </summary>
	/// <returns>info</returns>
	public int GetInfo()
	{
		return info;
	}
}
