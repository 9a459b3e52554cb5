/*
 * Drives the HUD canvas: hero stats, logs, banners, the black screen and the bag, stats, talent,
 * tip, score and credit panels. The openPanels list decides what counts in ClickBlockCount.
 * openPanel and track add a panel and count it once. closePanel and the sweep in Update remove it
 * and take one off the count. Panels that show themselves, such as the shop and body select, are
 * only tracked. Banners and black-screen fades each keep one coroutine handle, stopped before a
 * new one starts. Dialogues are looked up in DialogManager and shown either in DialoguePanel or as
 * bubbles through Effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD canvas: hero numbers, logs, banners and the panels. Each open panel counts once in
/// ClickBlockCount, which sends map clicks to the modal and dialogue panels instead of the hero. A
/// panel closes through its direct child "CloseButton", or when something else hides it.
/// </summary>
public class UI : MonoBehaviour
{
	/// <summary>
	/// Static, so it outlives a scene; Awake sets it back to zero.
	/// </summary>
	public static int ClickBlockCount = 0;
	public static bool BlockAllInput = false;

	public BagUI bagUI;
	public ShopUI shopUI;
	public BodySelectPanel bodySelectPanel;
	public HeroStaticsUI heroStaticsUI;
	public HeroPortraitImage heroPortrait;

	public Text goldText;
	public Text keysText;
	public Text levelText;
	public Text codeNameText;
	public Text infectionText;
	public ValueBar infectionBar;
	public Text formText;
	public GameObject humanFormUI;
	public GameObject zombieFormUI;
	public Text floorText;
	public Text turnsText;
	public Text logText;
	public Text questLogText;
	public Text bannerText;
	public GameObject topRightUI;

	public Button skillButton;
	public Text skillText;
	public Button bagButton;
	public Button statsButton;
	public Button talentsButton;
	public Button soundButton;
	public Button swipeButton;
	public Button menuButton;
	public Button checkpointButton;
	public Button restButton;

	public GameObject bagPanel;
	public GameObject tipPanel;
	public Text tipText;
	public GameObject creditsPanel;
	public Text creditsText;
	public GameObject scorePanel;
	public Text scoreText;
	public Text bestScoresText;
	public GameObject gameWinPanel;
	public Text gameWinText;
	public ModalDialogueChoiceButton toMenuButton;
	public ModalDialogueChoiceButton restartButton;
	public GameObject talentsPanel;
	public Text talentPointsText;
	// An inactive TalentButton (with a Button and a Text child), cloned once per talent.
	public GameObject talentButtonTemplate;
	public Transform talentButtonsRoot;
	public GameObject talentDetailPanel;
	public Text talentDetailText;
	public ModalDialogueChoiceButton activateButton;
	public Image blackScreen;
	public Text blackScreenText;

	// Debug: the hero survives death.
	public bool neverDie = false;

	/// <summary>
	/// Each panel is listed at most once, so its count is taken once however often it is opened.
	/// </summary>
	List<GameObject> openPanels = new List<GameObject>();
	List<TalentButton> talentButtons = new List<TalentButton>();
	Coroutine bannerRoutine;
	Coroutine blackRoutine;

	void Awake()
	{
		// A new scene starts with no panel open.
		ClickBlockCount = 0;
		BlockAllInput = false;

		// Pressing works only while updateSkillButtons last left the button interactable.
		listen(skillButton, () =>
		{
			if (skillButton.interactable)
			{
				World.instance.getHero().castSkill();
			}
		});
		listen(bagButton, openBagPanel);
		listen(statsButton, () => openHeroStatistics(true));
		// Genes can be changed in the base only.
		listen(talentsButton, () => showTalentsPanel(World.instance.Depth == 0));
		listen(soundButton, switchSound);
		listen(swipeButton, switchSwipeControl);
		listen(menuButton, () => World.instance.saveAndToMenu());
		listen(checkpointButton, () => World.instance.restartFromCheckpoint());
		listen(restButton, () => World.instance.getHero().restATurn());
		// The shop and body-select panels close through their own Close methods; Update then stops
		// counting them.
		listen(shopUI.closeButton, shopUI.Close);
		listen(closeButtonOf(bodySelectPanel.gameObject), bodySelectPanel.Close);
		listenClose(heroStaticsUI.gameObject);
		listen(closeButtonOf(bagPanel), closeBagPanel);
		listenClose(tipPanel);
		listenClose(creditsPanel);
		listenClose(scorePanel);
		listenClose(talentsPanel);
		listenClose(talentDetailPanel);
		// The template stays inactive so that it never shows itself; only its clones are
		// activated.
		talentButtonTemplate.SetActive(false);
	}

	void Start()
	{
		// The stats panel starts active so that its slots wake (and clear) before equipment is shown.
		heroStaticsUI.gameObject.SetActive(false);
		GameRunData.Instance.OnTalentPointsChanged += updateTalentPoints;
	}

	/// <summary>
	/// Undoes the subscription from Start, if the run data object still exists.
	/// </summary>
	void OnDestroy()
	{
		if (GameRunData.Instance)
		{
			GameRunData.Instance.OnTalentPointsChanged -= updateTalentPoints;
		}
	}

	/// <summary>
	/// Panels hidden by their own code (shop, body select) stop counting here.
	/// </summary>
	void Update()
	{
		// Walks backwards so that RemoveAt does not skip the entry after a removed one. A panel
		// that is destroyed or hidden anywhere up its hierarchy stops counting, and the count
		// never goes below zero.
		for (int i = openPanels.Count - 1; i >= 0; i--)
		{
			if (!openPanels[i] || !openPanels[i].activeInHierarchy)
			{
				openPanels.RemoveAt(i);
				ClickBlockCount = Mathf.Max(0, ClickBlockCount - 1);
			}
		}
	}

	#region HUD
	public void updateGoldNum(int gold)
	{
		setText(goldText, "$" + gold);
	}

	public void updateKeysText(int keys)
	{
		setText(keysText, string.Empty + keys);
	}

	public void updateHeroPortraitLvl(int lvl)
	{
		setText(levelText, Design.T("LEVEL") + " " + lvl);
	}

	public void updateInfection(float infection, float maxInfectionABS)
	{
		// With infection 30 and max 120 the rate is 0.25, so the text reads "25%" and the bar is a
		// quarter of the way from green to red. A max of zero gives 0% and green.
		float rate = maxInfectionABS > 0f ? infection / maxInfectionABS : 0f;
		setText(infectionText, Mathf.RoundToInt(rate * 100f) + "%");
		infectionBar.updateBar(infection, maxInfectionABS, Color.Lerp(GameColors.hpGreen, GameColors.uiRed, rate));
	}

	/// <summary>
	/// The skill button serves the first skill; it can be pressed only when the skill is ready.
	/// </summary>
	public void updateSkillButtons(List<Skill> skills)
	{
		bool hasSkill = skills != null && skills.Count > 0;
		skillButton.gameObject.SetActive(hasSkill);
		if (!hasSkill)
		{
			return;
		}
		Skill skill = skills[0];
		skillButton.interactable = skill.isReady();
		string label = Design.T(skill.skillName);
		if (!skill.isReady())
		{
			// With whole-number values this rounds the cooldown up to turns: 250 left with a TICK
			// of 100 gives (250+99)/100 = 3.
			label += " (" + (skill.cooldownLeft + Design.TICK - 1) / Design.TICK + ")";
		}
		setText(skillText, label);
	}

	public void switchSound()
	{
		SingletonMonoBehaviour<AudioManager>.Instance.switchSound(!SingletonMonoBehaviour<AudioManager>.Instance.isPaused());
	}

	public void switchSwipeControl()
	{
		// Flips the flag and saves the new value under "enable_swipe" in one expression.
		ES2.Save(World.instance.EnableSwipeControl = !World.instance.EnableSwipeControl, "enable_swipe");
	}

	public void updateHeroCodeName()
	{
		setText(codeNameText, GameRunData.Instance.GetHeroCodeName());
	}

	public void onHeroFormChanged(Hero h)
	{
		heroPortrait.updateImage(h);
	}

	public void showHumanFormUI()
	{
		showForm(I2.Loc.ScriptLocalization.human, true);
	}

	public void showZombieFormUI()
	{
		showForm(I2.Loc.ScriptLocalization.zombie, false);
	}

	public bool NeverDie()
	{
		return neverDie;
	}

	public void FakeDie()
	{
		banner(Design.T("You refuse to die!"), 2f);
	}

	public void updateFloorText(int depth)
	{
		// Depth 0 shows "Base"; depth 3 shows "Floor 3".
		setText(floorText, depth == 0 ? Design.T("Base") : Design.T("Floor") + " " + depth);
		// The quest log lists the quests of nearby floors only.
		QuestLog.updateAll();
	}

	public void updateTurnsText(int turns)
	{
		setText(turnsText, Design.T("Turn") + " " + turns);
	}

	/// <summary>
	/// The last count lines, newest at the bottom. Called from the first log line on, before Start.
	/// </summary>
	public void updateGameLogText(List<string> logs, int count)
	{
		int first = Mathf.Max(0, logs.Count - count);
		setText(logText, string.Join("\n", logs.GetRange(first, logs.Count - first)));
	}

	public void updateQuestLogText(QuestLog.QuestLogEntry[] logs)
	{
		List<string> lines = new List<string>();
		foreach (QuestLog.QuestLogEntry e in logs)
		{
			// Entries without a valid quest id add no line.
			if (ObjRef.IsIdValid(e.questId))
			{
				lines.Add(e.log);
			}
		}
		setText(questLogText, string.Join("\n", lines));
	}

	public void restoreTopRightUI()
	{
		topRightUI.SetActive(true);
	}
	#endregion

	#region banners and screens
	public void ScreenBlackIn(string text)
	{
		fadeBlack(text, 1f, 0f);
	}

	public void ScreenBlackout(string text)
	{
		fadeBlack(text, 0f, 1f);
	}

	public void showLevelIntroText(int levelIndex)
	{
		// The index starts at zero, so index 0 is announced as "Floor 1".
		banner(Design.T("Floor") + " " + (levelIndex + 1), 3f);
	}

	public void bossSlainEffect()
	{
		banner(Design.T("Boss slain!"), 3f);
	}

	public void showGameWin(string heroCodeName)
	{
		openPanel(gameWinPanel);
		setText(gameWinText, I2.Loc.ScriptLocalization.YouWin + "\n" + heroCodeName);
		// setChoice drops earlier listeners, so showing the win panel again leaves one handler per
		// button.
		setChoice(toMenuButton, ModalDialogueChoiceButton.ButtonTheme.ToMenu, () => World.instance.toMenu());
		setChoice(restartButton, ModalDialogueChoiceButton.ButtonTheme.Restart, () => World.instance.restart());
	}
	#endregion

	#region dialogues
	public void showDialogue(Mob npc, string dialogueID)
	{
		Dialogue d = World.instance.DialogueMgr.findDialogue(dialogueID);
		if (d != null)
		{
			DialoguePanel.Instance().show(npc, d);
		}
	}

	/// <summary>
	/// The dialogue's texts in turn over the speaker, secondsPerLine each; with removeAfter the
	/// dialogue is dropped afterwards.
	/// </summary>
	public void showDialogueBubble(Character speaker, string dialogueID, float secondsPerLine = 2f, bool removeAfter = false)
	{
		Dialogue d = World.instance.DialogueMgr.findDialogue(dialogueID);
		if (d != null)
		{
			StartCoroutine(speakLines(speaker, d, secondsPerLine, removeAfter));
		}
	}

	IEnumerator speakLines(Character speaker, Dialogue d, float secondsPerLine, bool removeAfter)
	{
		DialogManager manager = World.instance.DialogueMgr;
		// Every node's text is spoken in order. Each bubble lasts as long as the wait, and the
		// next bubble replaces it.
		foreach (JSONValue node in manager.getDesign(d.DesignID).GetArray("nodes"))
		{
			// Stops when the speaker is destroyed; a dropped dialogue is still removed after that.
			if (!speaker)
			{
				break;
			}
			// A speaker that is not a Mob gives null here, so only {HERO} is filled in.
			string text = Dialogue.parse(speaker as Mob, Design.T(node.Obj.GetString("text")));
			World.instance.effects.speak(speaker.transform, text, true, secondsPerLine);
			yield return new WaitForSeconds(secondsPerLine);
		}
		if (removeAfter)
		{
			manager.removeDialogue(d.DialogueID);
		}
	}

	public void showTipDialogue(string text)
	{
		openPanel(tipPanel);
		setText(tipText, Design.T(text));
	}
	#endregion

	#region panels
	public void openBagPanel()
	{
		openPanel(bagPanel);
		bagUI.updateSlots(World.instance.getHero().getBagItems());
	}

	public void closeBagPanel()
	{
		closePanel(bagPanel);
		// Closing the bag also closes the stats panel; closing a panel that was not counted
		// changes no count.
		closePanel(heroStaticsUI.gameObject);
	}

	public void showTradeWith(InteractItemSeller v)
	{
		shopUI.Show(v);
		// The shop activates itself in Show, so here it is only counted.
		track(shopUI.gameObject);
	}

	public void showTradingWith(Mob m)
	{
		shopUI.Show(m);
		track(shopUI.gameObject);
	}

	public void showBodySelect(InteractShowBodySelect it)
	{
		bodySelectPanel.Show(it);
		track(bodySelectPanel.gameObject);
	}

	/// <summary>
	/// After a gene event the statistics are shown for reading; the equipment slots stay locked.
	/// </summary>
	public void showHeroStatistics()
	{
		openHeroStatistics(false);
	}

	void openHeroStatistics(bool slotsEnabled)
	{
		// The panel is opened first, then its buttons are set, and the numbers are filled last.
		openPanel(heroStaticsUI.gameObject);
		if (slotsEnabled)
		{
			heroStaticsUI.enableAllButtons();
		}
		else
		{
			heroStaticsUI.disableAllButtons();
		}
		heroStaticsUI.updateStatistics(World.instance.getHero());
	}

	public void showLastRunScore()
	{
		GameRunData data = GameRunData.Instance;
		openPanel(scorePanel);
		setText(scoreText, string.IsNullOrEmpty(data.LastRunScore) ? Design.T("No score yet") : data.LastRunScoreTitle + "\n" + data.LastRunScore);
		List<string> lines = new List<string>();
		// Ranks start at 1, one line per stored best score.
		for (int i = 0; i < data.BestScores20.Count; i++)
		{
			lines.Add((i + 1) + ". " + data.BestScores20[i].score + "  " + data.BestScores20[i].title);
		}
		setText(bestScoresText, string.Join("\n", lines));
	}

	public void showCredits()
	{
		openPanel(creditsPanel);
		setText(creditsText, Design.T("Thanks for playing!"));
	}

	/// <summary>
	/// The talent tree: one button per talent of TalentSystem, built on first use.
	/// </summary>
	public void showTalentsPanel(bool canEdit)
	{
		openPanel(talentsPanel);
		// Built only while the list is empty; the list of buttons is kept for later opens.
		if (talentButtons.Count == 0)
		{
			Talent[] talents = TalentSystem.Instance.talents;
			for (int i = 0; i < talents.Length; i++)
			{
				GameObject obj = Instantiate(talentButtonTemplate);
				// Buttons are named Talent1, Talent2 and so on in talent order, and the Text child
				// takes the same name.
				obj.name = "Talent" + (i + 1);
				obj.transform.SetParent(talentButtonsRoot, false);
				TalentButton button = obj.GetComponent<TalentButton>();
				button.talent = talents[i];
				obj.SetActive(true);
				obj.GetComponentInChildren<Text>().name = obj.name;
				talentButtons.Add(button);
			}
			// One line per pair of neighbours, between their buttons.
			for (int i = 0; i < talents.Length; i++)
			{
				foreach (Talent n in talents[i].neighbours)
				{
					// IndexOf gives -1 for a neighbour missing from the array, which draws no
					// line. Requiring j > i draws each pair once: if talents 0 and 2 list each
					// other, only i=0, j=2 draws.
					int j = System.Array.IndexOf(talents, n);
					if (j > i)
					{
						GameObject line = new GameObject("TalentLine");
						line.transform.SetParent(talentButtonsRoot, false);
						line.AddComponent<UnityEngine.UI.Extensions.UILineRenderer>();
						line.AddComponent<UnityEngine.UI.Extensions.UILineConnector>().transforms = new RectTransform[] { talentButtons[i].GetComponent<RectTransform>(), talentButtons[j].GetComponent<RectTransform>() };
						line.AddComponent<TalentLine>();
					}
				}
			}
		}
		foreach (TalentButton b in talentButtons)
		{
			b.SetCanEdit(canEdit);
		}
		// Refreshes the points text at once; later changes arrive through OnTalentPointsChanged.
		updateTalentPoints(GameRunData.Instance.TalentPoints);
	}

	public void showTalentDetailPanel(GameRunData d, TalentButton b, bool canReach, bool canEdit)
	{
		Talent t = b.talent;
		openPanel(talentDetailPanel);
		bool activated = d.IsTalentActivated(t);
		setText(talentDetailText, Design.T(t.talentName) + "\n" + Design.T(t.description) + "\n" + Design.T("Price") + ": " + t.price
			+ (activated ? "\n" + Design.T("Activated") : string.Empty));
		setChoice(activateButton, ModalDialogueChoiceButton.ButtonTheme.GenePoints, () =>
		{
			// After a successful activation the panel is shown again, which updates the text and
			// turns the button off.
			if (d.ActivateTalent(t))
			{
				b.PlayActivateAnim();
				showTalentDetailPanel(d, b, canReach, canEdit);
			}
		});
		// The button works only when editing is allowed, the talent can be reached and it is not
		// yet activated.
		activateButton.button.interactable = canEdit && canReach && !activated;
	}

	void updateTalentPoints(int points)
	{
		setText(talentPointsText, Design.T("Gene points") + ": " + points);
	}
	#endregion

	void openPanel(GameObject panel)
	{
		panel.SetActive(true);
		track(panel);
	}

	void closePanel(GameObject panel)
	{
		panel.SetActive(false);
		// The count drops only if this list was counting the panel, so a second close does
		// nothing.
		if (openPanels.Remove(panel))
		{
			ClickBlockCount = Mathf.Max(0, ClickBlockCount - 1);
		}
	}

	void track(GameObject panel)
	{
		if (!openPanels.Contains(panel))
		{
			openPanels.Add(panel);
			ClickBlockCount++;
		}
	}

	void showForm(string formName, bool human)
	{
		setText(formText, formName);
		humanFormUI.SetActive(human);
		zombieFormUI.SetActive(!human);
	}

	void banner(string text, float seconds)
	{
		// Stops the old timer so that it cannot hide a newer banner early.
		if (bannerRoutine != null)
		{
			StopCoroutine(bannerRoutine);
		}
		bannerText.text = text;
		bannerText.gameObject.SetActive(true);
		bannerRoutine = StartCoroutine(hideLater(bannerText.gameObject, seconds));
	}

	IEnumerator hideLater(GameObject obj, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		obj.SetActive(false);
	}

	/// <summary>
	/// Fades the black screen over a second; it hides itself when faded out.
	/// </summary>
	void fadeBlack(string text, float from, float to)
	{
		if (blackRoutine != null)
		{
			StopCoroutine(blackRoutine);
		}
		blackScreen.gameObject.SetActive(true);
		setText(blackScreenText, text);
		blackRoutine = StartCoroutine(fade(from, to, 1f));
	}

	IEnumerator fade(float from, float to, float seconds)
	{
		// Linear fade: going from 0 to 1, alpha is 0.5 after half a second.
		for (float t = 0f; t < seconds; t += Time.deltaTime)
		{
			blackScreen.color = new Color(0f, 0f, 0f, from + (to - from) * t / seconds);
			yield return null;
		}
		// The loop ends short of the target, so the exact final alpha is set here.
		blackScreen.color = new Color(0f, 0f, 0f, to);
		if (to <= 0f)
		{
			blackScreen.gameObject.SetActive(false);
		}
	}

	void setChoice(ModalDialogueChoiceButton choice, ModalDialogueChoiceButton.ButtonTheme theme, UnityEngine.Events.UnityAction action)
	{
		// Old listeners are removed before the new action is added, so repeated calls never stack
		// handlers.
		choice.setButtonAction(theme, false);
		choice.button.interactable = true;
		choice.button.onClick.RemoveAllListeners();
		choice.button.onClick.AddListener(action);
	}

	void listenClose(GameObject panel)
	{
		listen(closeButtonOf(panel), () => closePanel(panel));
	}

	static Button closeButtonOf(GameObject panel)
	{
		// Transform.Find searches direct children only, so each panel given to it needs a direct
		// child named CloseButton.
		return panel.transform.Find("CloseButton").GetComponent<Button>();
	}

	static void listen(Button button, UnityEngine.Events.UnityAction action)
	{
		button.onClick.AddListener(action);
	}

	static void setText(Text text, string s)
	{
		text.text = s;
	}
}
