/*
 * Draws a value as a bar by scaling this object's width to value over maximum and tinting its
 * Image; while enabled, each Damageable hit redraws it in red.
 */
using UnityEngine;
using UnityEngine.UI;

public class ValueBar : MonoBehaviour
{
	public Damageable damageable;

	private Image image;

	protected virtual void Awake()
	{
		image = GetComponent<Image>();
	}

	protected virtual void OnEnable()
	{
		if (damageable)
		{
			damageable.OnDamaged += OnDamage;
		}
	}

	protected virtual void OnDisable()
	{
		if (damageable)
		{
			damageable.OnDamaged -= OnDamage;
		}
	}

	protected virtual void OnDamage(float val, float maxVal)
	{
		updateBar(val, maxVal, Color.red);
	}

	public float updateBar(float val, float maxVal, Color color, bool autoColor = false)
	{
		if (image == null)
		{
			image = GetComponent<Image>();
		}
		if (image != null)
		{
			if (autoColor)
			{
				float share = val / maxVal;
				// Above 0.6 the share blends golden toward green; otherwise red toward golden,
				// e.g. 0.25 gives t 0.5, halfway.
				image.color = (share > 0.6f) ? Color.Lerp(GameColors.golden, GameColors.hpGreen, 2f * (share - 0.6f)) : Color.Lerp(Color.red, GameColors.golden, 2f * share);
			}
			else
			{
				image.color = color;
			}
		}
		float ratio = val / maxVal;
		// A zero or negative maximum collapses the bar to zero width.
		transform.localScale = new Vector3((maxVal > 0f) ? ratio : 0f, 1f, 1f);
		return ratio;
	}
}
