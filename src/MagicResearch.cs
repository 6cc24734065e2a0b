/*
 * Runs a research action for a magic school. It loads one of two research data sets from JSON and
 * caches it in a static field. Research then turns that data and the player's Scholarship into a
 * span of game time and an XP reward. XP is queued as a delayed gain first. The gain, the passing
 * of time, the summary window and the log entry all run together inside a screen fade callback.
 */
using System;
using Defiance;
using UnityEngine;

namespace Archmage {
	public static class MagicResearch {
		static MagicResearchData basicData;

		static MagicResearchData advancedData;

		public static MagicResearchData GetBasicData ()
		{
			// The data is loaded once per run, and later calls reuse the cached object.
			if (basicData == null) {
				basicData = JsonUtility.FromJson<MagicResearchData> (GameSaveSystems.ResourceLoader.GetFileContents ("Data/Misc/BasicMagicResearch", false));
			}

			// A failed load leaves the cache null, so the next call tries the load again.
			if (basicData == null) {
				DLogger.Error (887, "Couldn't load magic research data", new ProcessTag [] { ProcessTag.Data });
				return null;
			}

			return basicData;
		}

		public static MagicResearchData GetAdvancedData ()
		{
			if (advancedData == null) {
				advancedData = JsonUtility.FromJson<MagicResearchData> (GameSaveSystems.ResourceLoader.GetFileContents ("Data/Misc/AdvancedMagicResearch", false));
			}

			if (advancedData == null) {
				DLogger.Error (888, "Couldn't load magic research data", new ProcessTag [] { ProcessTag.Data });
				return null;
			}

			return advancedData;
		}

		public static void BasicResearch (School school)
		{
			var researchData = GetBasicData ();

			Research (school, researchData);
		}

		public static void AdvancedResearch (School school)
		{
			var researchData = GetAdvancedData ();

			Research (school, researchData);
		}

		static void Research (School school, MagicResearchData data)
		{
			// The reward is only queued here with AddDelay; it counts once ApplyDelayedGains runs
			// in the fade callback below.
			int xpGained = Game.Instance.player.statExp.GetXPRewardAmount (school, MagicProgressionConfig.Config.xpGainData [1]);
			Game.Instance.player.statExp.AddDelay (school, xpGained);

			// The random day count is cast to ulong before it is multiplied by minutes per day.
			ulong minutesToPass = (ulong) utility.RandomRange (data.minDays, data.maxDays) * WorldDate.minutesPerDay;

			int scholarship = (int) Game.Instance.player.GetTotalStatValue (Stat.Scholarship);
			// Scholarship above 100 counts as 100, so the full maxScholarshipTimeReductionPercent
			// applies at 100. At a Scholarship of 50, half of it applies.
			float percentageReduction = data.maxScholarshipTimeReductionPercent * ((Math.Min (scholarship, 100)) / 100f);
			// Keeps the factor between 0 and 1 before it goes through ToPercent.
			percentageReduction = Mathf.Clamp (percentageReduction, 0, 1);

			minutesToPass -= (ulong) ((float) minutesToPass * percentageReduction.ToPercent ());

			// Integer division drops leftover minutes. At 24 hours or more the text shows whole
			// days, so 50 hours reads as 2 days.
			int duration = (int) (minutesToPass / WorldDate.minutesPerHour);
			string durationText = duration >= WorldDate.hoursPerDay ?
				Tag.Count ((ulong) (duration / WorldDate.hoursPerDay), "day") :
				Tag.Count ((ulong) duration, "hour");

			string completeLog = $"Researched {Tag.Color (Tag.schoolColors [school], school.ToString ())}" +
				$" for {durationText}." +
				$" Gained {Tag.Good (xpGained)} exp.";

			// The values are computed now, but time passes, XP is granted and the summary appears
			// only when the fade invokes this action.
			Action action = delegate {
				Game.Instance.player.statExp.ApplyDelayedGains ();
				Game.Instance.PassMinutes (minutesToPass);
				WindowSummary.Create ("Research Complete", completeLog);
				LoggerEx.Log (completeLog);
			};

			Game.Instance.screenFadeManager.FadeHelper (action, new TimePassingSFE (), new TimePassingSFE ("SFX_Transition_Studying"));
		}
	}
}
