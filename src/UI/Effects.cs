using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short-lived effects: speech bubbles and pop texts carry a Text; the other effects are plain
/// objects named after the effect. Each removes itself when its time is up, except freeze, which
/// stays until its buff trashes it.
/// </summary>
public class Effects : MonoBehaviour
{
	public const string SpeechBubbleName = "SpeechBubble";
	public const string PopTextName = "PopText";

	/// <summary>
	/// A bubble over t. Unless alwaysShow, a speaker outside the hero's view says nothing. A new
	/// bubble replaces the speaker's previous one.
	/// </summary>
	public void speak(Transform t, string text, bool alwaysShow = false, float duration = 2f)
	{
		if (t == null || string.IsNullOrEmpty(text))
		{
			return;
		}
		BaseObject speaker = t.GetComponent<BaseObject>();
		if (!alwaysShow && speaker != null && !World.instance.Visible(speaker.getPos()))
		{
			return;
		}
		Transform old = t.Find(SpeechBubbleName);
		if (old)
		{
			Destroy(old.gameObject);
		}
		GameObject bubble = attach(SpeechBubbleName, t, duration);
		bubble.transform.localPosition = new Vector3(0f, 0.4f, 0f);
		bubble.AddComponent<Text>().text = text;
	}

	public void popEffectText(Vector2 pos, string text, Color c)
	{
		GameObject pop = spawn(PopTextName, pos, 1f);
		Text t = pop.AddComponent<Text>();
		t.text = text;
		t.color = c;
		pop.transform.DOMove(new Vector3(pos.x, pos.y + 0.16f, 0f), 1f);
	}

	public void smoke(Vector3 pos)
	{
		spawn("Smoke", pos, 1f);
	}

	public void explosion(Vector3 pos)
	{
		spawn("Explosion", pos, 1f);
	}

	public void hit(Vector3 pos)
	{
		spawn("Hit", pos, 0.5f);
	}

	public void fire(Vector3 pos)
	{
		spawn("Fire", pos, 1f);
	}

	public void liquidExplode(Vector3 pos)
	{
		spawn("LiquidExplode", pos, 1f);
	}

	public void turnFormEffect(Transform t)
	{
		attach("TurnFormEffect", t, 1f);
	}

	public void turnFormToHumanEffect(Transform t)
	{
		attach("TurnFormToHumanEffect", t, 1f);
	}

	public void levelup(Transform t, bool flippedX)
	{
		GameObject effect = attach("LevelUpEffect", t, 1.5f);
		if (flippedX)
		{
			effect.transform.localScale = new Vector3(-1f, 1f, 1f);
		}
	}

	public void acidDamage(Transform t)
	{
		attach("AcidDamageEffect", t, 1f);
	}

	public void fire2(Transform t)
	{
		attach("FireEffect", t, 1f);
	}

	/// <summary>
	/// Stays on t until the freeze buff calls TrashSelf.SelfTrash.
	/// </summary>
	public GameObject freeze(Transform t)
	{
		GameObject effect = new GameObject("FreezeEffect");
		effect.transform.SetParent(t, false);
		effect.AddComponent<TrashSelf>();
		return effect;
	}

	public void heal(Transform t)
	{
		attach("HealEffect", t, 1f);
	}

	public void skillSmallExplosionEffect(Transform t)
	{
		attach("SkillExplosionEffect", t, 1f);
	}

	public void robotActivate(Transform t)
	{
		attach("RobotActivateEffect", t, 1f);
	}

	public void drinkItemEffect(Transform t)
	{
		attach("DrinkEffect", t, 1f);
	}

	/// <summary>
	/// The long effect over a dead hero.
	/// </summary>
	public void getGene(Transform t)
	{
		attach("GeneEffect", t, 10f);
	}

	GameObject spawn(string effectName, Vector3 pos, float life)
	{
		GameObject effect = new GameObject(effectName);
		effect.transform.position = pos;
		StartCoroutine(removeLater(effect, life));
		return effect;
	}

	GameObject attach(string effectName, Transform t, float life)
	{
		GameObject effect = new GameObject(effectName);
		effect.transform.SetParent(t, false);
		StartCoroutine(removeLater(effect, life));
		return effect;
	}

	IEnumerator removeLater(GameObject effect, float life)
	{
		yield return new WaitForSeconds(life);
		if (effect)
		{
			Destroy(effect);
		}
	}
}
