// Stand-in for I2 Localization (I2.Loc): English terms read from Resources/Localization/Terms.json.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Headless;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		/// <summary>
		/// One flat table of English text with no languages; I2 Localization translates into
		/// LocalizationManager.CurrentLanguage, which scripts can change while running, and this
		/// stub has no such setting.
		/// </summary>
		static Dictionary<string, string> terms;

		static LocalizationManager()
		{
			Player.Resetting += () => terms = null;
		}

		// Null for an unknown term.
		public static string GetTranslation(string Term)
		{
			// Only the term is taken; I2's GetTranslation also takes optional arguments such as
			// applyParameters and overrideLanguage, which this stub has no overload for.
			if (terms == null)
			{
				TextAsset file = Resources.Load("Localization/Terms") as TextAsset;
				terms = file == null ? new Dictionary<string, string>() : JsonSerializer.Deserialize<Dictionary<string, string>>(file.text);
			}
			string text;
			return Term != null && terms.TryGetValue(Term, out text) ? text : null;
		}
	}

	[Serializable]
	public struct LocalizedString
	{
		public string mTerm;

		public override string ToString()
		{
			return LocalizationManager.GetTranslation(mTerm) ?? mTerm;
		}
	}

	// One property per term that the scripts use; '_' in a name stands for a space in the term.
	public static class ScriptLocalization
	{
		static string T(string term)
		{
			return LocalizationManager.GetTranslation(term) ?? term;
		}

		public static string AMobOutOfEgg { get { return T("AMobOutOfEgg"); } }
		public static string AbsorbedInfection { get { return T("AbsorbedInfection"); } }
		public static string AhMyArmor { get { return T("AhMyArmor"); } }
		public static string AtTopLevel { get { return T("AtTopLevel"); } }
		public static string BanditsAppear { get { return T("BanditsAppear"); } }
		public static string CauseDamage { get { return T("CauseDamage"); } }
		public static string ChooseWhereToCast { get { return T("ChooseWhereToCast"); } }
		public static string ChooseWhereToThrow { get { return T("ChooseWhereToThrow"); } }
		public static string ComeHereBabe { get { return T("ComeHereBabe"); } }
		public static string DeadHaveValue { get { return T("DeadHaveValue"); } }
		public static string DeathRayDealsDamage { get { return T("DeathRayDealsDamage"); } }
		public static string DebuffPoisonTarget { get { return T("DebuffPoisonTarget"); } }
		public static string DrCarlTurnForm { get { return T("DrCarlTurnForm"); } }
		public static string EffectBleedingDesc { get { return T("EffectBleedingDesc"); } }
		public static string EffectBloodSuckDesc { get { return T("EffectBloodSuckDesc"); } }
		public static string EffectCashDropRate { get { return T("EffectCashDropRate"); } }
		public static string EffectChangeDurationRate { get { return T("EffectChangeDurationRate"); } }
		public static string EffectDropCash { get { return T("EffectDropCash"); } }
		public static string EffectDropItemDesc { get { return T("EffectDropItemDesc"); } }
		public static string EffectExpGainRate { get { return T("EffectExpGainRate"); } }
		public static string EffectHPRestoreRate { get { return T("EffectHPRestoreRate"); } }
		public static string EffectInfectionDesc { get { return T("EffectInfectionDesc"); } }
		public static string EffectInfectionRate { get { return T("EffectInfectionRate"); } }
		public static string EffectResurrection { get { return T("EffectResurrection"); } }
		public static string EffectSpeedDesc { get { return T("EffectSpeedDesc"); } }
		public static string EffectStunDesc { get { return T("EffectStunDesc"); } }
		public static string EnterBase { get { return T("EnterBase"); } }
		public static string EnteredLevel { get { return T("EnteredLevel"); } }
		public static string FailedToProtectMJ { get { return T("FailedToProtectMJ"); } }
		public static string GainGenePoints { get { return T("GainGenePoints"); } }
		public static string GameOver { get { return T("GameOver"); } }
		public static string GameSaved { get { return T("GameSaved"); } }
		public static string GiveItemToChar { get { return T("GiveItemToChar"); } }
		public static string HealingBy { get { return T("HealingBy"); } }
		public static string HeroUpgradeLog { get { return T("HeroUpgradeLog"); } }
		public static string INeedA { get { return T("INeedA"); } }
		public static string ImNotYourTarget { get { return T("ImNotYourTarget"); } }
		public static string KillByInfection { get { return T("KillByInfection"); } }
		public static string LastRunScoreTitle { get { return T("LastRunScoreTitle"); } }
		public static string LogHeroToZombie { get { return T("LogHeroToZombie"); } }
		public static string LogMakeup { get { return T("LogMakeup"); } }
		public static string LogUseAntiserumTo { get { return T("LogUseAntiserumTo"); } }
		public static string LostMoney { get { return T("LostMoney"); } }
		public static string MakeYouBackToLife { get { return T("MakeYouBackToLife"); } }
		public static string MeleeAttackMsg { get { return T("MeleeAttackMsg"); } }
		public static string MobAttackMsg { get { return T("MobAttackMsg"); } }
		public static string MobReborn { get { return T("MobReborn"); } }
		public static string NeedKeyToUnlock { get { return T("NeedKeyToUnlock"); } }
		public static string NotEnoughItem { get { return T("NotEnoughItem"); } }
		public static string PoisonTarget { get { return T("PoisonTarget"); } }
		public static string PresidentConsumeClone { get { return T("PresidentConsumeClone"); } }
		public static string RangedAttackMsg { get { return T("RangedAttackMsg"); } }
		public static string ResurrectSomeone { get { return T("ResurrectSomeone"); } }
		public static string RewardGold { get { return T("RewardGold"); } }
		public static string SpendGenePoints { get { return T("SpendGenePoints"); } }
		public static string SummonAFew { get { return T("SummonAFew"); } }
		public static string SummonAvatar { get { return T("SummonAvatar"); } }
		public static string SummonedA { get { return T("SummonedA"); } }
		public static string TooHeavy { get { return T("TooHeavy"); } }
		public static string TriggerExplosionCauseDamage { get { return T("TriggerExplosionCauseDamage"); } }
		public static string TryingToResurrectSomeone { get { return T("TryingToResurrectSomeone"); } }
		public static string TurnBackToHuman { get { return T("TurnBackToHuman"); } }
		public static string TurnInto { get { return T("TurnInto"); } }
		public static string UpgradeToLevel { get { return T("UpgradeToLevel"); } }
		public static string UseItemOnChar { get { return T("UseItemOnChar"); } }
		public static string VideoAdNotReady { get { return T("VideoAdNotReady"); } }
		public static string VideoAdNotReadyShort { get { return T("VideoAdNotReadyShort"); } }
		public static string WasBroken { get { return T("WasBroken"); } }
		public static string WatchAdToGetForFree { get { return T("WatchAdToGetForFree"); } }
		public static string WeAreNotDoneYet { get { return T("WeAreNotDoneYet"); } }
		public static string WonderfulFeeling { get { return T("WonderfulFeeling"); } }
		public static string YouAreDead { get { return T("YouAreDead"); } }
		public static string YouAreKilled { get { return T("YouAreKilled"); } }
		public static string YouFeelThePower { get { return T("YouFeelThePower"); } }
		public static string YouHadTooMuchBooze { get { return T("YouHadTooMuchBooze"); } }
		public static string YouHaveToFinishVideo { get { return T("YouHaveToFinishVideo"); } }
		public static string YouSpent { get { return T("YouSpent"); } }
		public static string YouWin { get { return T("YouWin"); } }
		public static string YourInfectionDecreased { get { return T("YourInfectionDecreased"); } }
		public static string YourInfectionIncreased { get { return T("YourInfectionIncreased"); } }
		public static string Your_mind_goes_blank { get { return T("Your mind goes blank"); } }
		public static string human { get { return T("human"); } }
		public static string zombie { get { return T("zombie"); } }
	}
}
