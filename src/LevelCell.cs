using UnityEngine;

/// <summary>
/// One map cell, made by World.createLevelCell on a tile object; the flags follow the type
/// (Level.setCellFlag).
/// </summary>
public class LevelCell : MonoBehaviour
{
	public int index;
	public int tileX;
	public int tileY;
	public int type;
	public int visualType;

	public bool passable;
	public bool losBlocking;
	public bool flamable;
	public bool avoid;
	public bool pit;

	public bool fieldOfView;
	public bool visited;
	public bool mapped;
}
