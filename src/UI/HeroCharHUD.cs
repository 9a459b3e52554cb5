using UnityEngine;

/// <summary>
/// The hero's HUD: its energy bar shows the infection.
/// </summary>
public class HeroCharHUD : CharHUD
{
	public override void updateEnergyBar(float val, float max, Color c)
	{
		showEnergyBar();
		base.updateEnergyBar(val, max, c);
	}
}
