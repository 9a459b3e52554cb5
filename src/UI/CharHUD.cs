using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The world-space HUD over a character: HP bar, name panel, energy bar, the tip on its head and
/// buff icons.
/// </summary>
public class CharHUD : MonoBehaviour
{
	public enum TipsOnHead
	{
		None,
		Sleep,
		Passive,
		Alarm,
		Notice,
		HasDialogueOrQuest,
	}

	public static Color EnergyBarColor = new Color(0.2f, 0.6f, 1f);

	public GameObject hpBarRoot;
	public ValueBar hpBar;
	public GameObject namePanel;
	public Text nameText;
	public GameObject energyBarRoot;
	public ValueBar energyBar;
	// One object per tip, indexed by TipsOnHead; index 0 (None) is unused.
	public GameObject[] tips = new GameObject[0];
	public Transform buffIconsRoot;

	TipsOnHead currentTip = TipsOnHead.None;
	Dictionary<Buff.BuffType, GameObject> buffIcons = new Dictionary<Buff.BuffType, GameObject>();

	public void changeTipOnHead(TipsOnHead tip)
	{
		currentTip = tip;
		for (int i = 0; i < tips.Length; i++)
		{
			if (tips[i])
			{
				tips[i].SetActive(i == (int)tip);
			}
		}
	}

	public void hideTipOnHead(TipsOnHead tip, bool p)
	{
		if (currentTip == tip)
		{
			changeTipOnHead(TipsOnHead.None);
		}
	}

	/// <summary>
	/// The dialogue mark shows on an NPC of the hero's camp that has something to say: a dialogue
	/// with no quest accepted yet, or a quest that is done.
	/// </summary>
	public void updateTip(Hero hero, Mob mob)
	{
		bool hasSomething = hero != null && mob.canInteract() && mob.Camp == hero.Camp
			&& (!mob.questAccepted() || mob.questCompleted());
		if (hasSomething)
		{
			changeTipOnHead(TipsOnHead.HasDialogueOrQuest);
		}
		else if (currentTip == TipsOnHead.HasDialogueOrQuest)
		{
			changeTipOnHead(TipsOnHead.None);
		}
	}

	public void showHPBar()
	{
		setActive(hpBarRoot, true);
	}

	public void hideHPBar()
	{
		setActive(hpBarRoot, false);
	}

	/// <summary>
	/// Green for allies and the hero's own camp, red otherwise.
	/// </summary>
	public void updateHPBar(float hp, float maxHp, Camp viewerCamp, Camp ownCamp, bool isAlly)
	{
		if (hpBar)
		{
			hpBar.updateBar(hp, maxHp, (isAlly || viewerCamp == ownCamp) ? GameColors.hpGreen : GameColors.uiRed);
		}
	}

	public void showNamePanel()
	{
		setActive(namePanel, true);
	}

	public void updateNamePanel(string charName, Camp heroCamp, Camp ownCamp, bool isAlly, bool isPassive)
	{
		if (!nameText)
		{
			return;
		}
		nameText.text = Design.T(charName);
		if (isAlly)
		{
			nameText.color = GameColors.hpGreen;
		}
		else if (heroCamp == ownCamp)
		{
			nameText.color = Color.white;
		}
		else
		{
			nameText.color = isPassive ? GameColors.uiYellow : GameColors.uiRed;
		}
	}

	public void showEnergyBar()
	{
		setActive(energyBarRoot, true);
	}

	public void hideEnergyBar()
	{
		setActive(energyBarRoot, false);
	}

	public virtual void updateEnergyBar(float val, float max, Color c)
	{
		if (energyBar)
		{
			energyBar.updateBar(val, max, c);
		}
	}

	public void showBuffIcon(Buff.BuffType t, bool positive)
	{
		GameObject icon;
		if (!buffIcons.TryGetValue(t, out icon) || !icon)
		{
			icon = new GameObject(t.ToString());
			icon.transform.SetParent(buffIconsRoot ? buffIconsRoot : transform, false);
			icon.AddComponent<Image>();
			buffIcons[t] = icon;
		}
		icon.GetComponent<Image>().color = positive ? GameColors.hpGreen : GameColors.uiRed;
		icon.SetActive(true);
	}

	public void hideBuffIcon(Buff.BuffType t)
	{
		GameObject icon;
		if (buffIcons.TryGetValue(t, out icon) && icon)
		{
			icon.SetActive(false);
		}
	}

	void setActive(GameObject obj, bool active)
	{
		if (obj)
		{
			obj.SetActive(active);
		}
	}
}
