/*
 * A serializable pair of float coordinates for a campfire position.
 */
using System;

[Serializable]
public class CampfirePosition
{
	public float xPos;
	public float yPos;

	public CampfirePosition(float xPos, float yPos)
	{
		this.xPos = xPos;
		this.yPos = yPos;
	}
}
