/*
 * Fixed, read-only colours shared by the HUD scripts; hpGreen and uiRed, for instance, colour the
 * HP bars and names of friends and foes.
 */
using UnityEngine;

/// <summary>
/// Shared UI colours.
/// </summary>
public static class GameColors
{
	public static readonly Color uiRed = new Color(0.91f, 0.24f, 0.2f);
	public static readonly Color uiOrange = new Color(1f, 0.55f, 0.1f);
	public static readonly Color uiYellow = new Color(1f, 0.9f, 0.25f);
	public static readonly Color golden = new Color(1f, 0.8f, 0.1f);
	public static readonly Color hpGreen = new Color(0.3f, 0.85f, 0.3f);
}
