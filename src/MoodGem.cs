/*
 * Shows a character's mood as a gem sprite, can play a matching particle effect, and shows the
 * mood as a tooltip on hover. OnPointerEnter reads the character stored by UpdateGem, so UpdateGem
 * has to run before the gem is hovered.
 */
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Defiance;

namespace Archmage
{
	public class MoodGem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		public Image moodGemImage;

		public Sprite moodHostile;
		public UIParticle effectHostile;

		public Sprite moodCool;
		public UIParticle effectCool;

		public Sprite moodNeutral;
		public UIParticle effectNeutral;

		public Sprite moodWarm;
		public UIParticle effectWarm;

		public Sprite moodFriendly;
		public UIParticle effectFriendly;

		private Character character;

		public void OnPointerEnter(PointerEventData pointerEventData)
		{
			Brain.Mood charMood = character.brain.mood;
			string desc = "Mood: " + charMood.ToSpacedString(' ');
			Messenger<ToolTipData>.Broadcast(Events.ShowTooltip, new ToolTipData(desc));
		}

		public void OnPointerExit(PointerEventData pointerEventData)
		{
			Messenger.Broadcast(Events.HideTooltip);
		}

		public void UpdateGem(Character character, bool playEffects = false)
		{
			this.character = character;

			Sprite spriteToUse;
			Brain.Mood charMood = character.brain.mood;

			// Moods outside the five listed fall back to the neutral sprite; the effect switch
			// below uses the same mapping and the same fallback.
			switch (charMood)
			{
				case Brain.Mood.Hostile:
					spriteToUse = moodHostile;
					break;
				case Brain.Mood.Cool:
					spriteToUse = moodCool;
					break;
				case Brain.Mood.Neutral:
					spriteToUse = moodNeutral;
					break;
				case Brain.Mood.Warm:
					spriteToUse = moodWarm;
					break;
				case Brain.Mood.Friendly:
					spriteToUse = moodFriendly;
					break;
				default:
					spriteToUse = moodNeutral;
					break; ;
			}

			moodGemImage.sprite = spriteToUse;

			// Effects play only when the caller asks, so a plain refresh swaps the sprite
			// silently.
			if (playEffects)
			{
				UIParticle particle;
				charMood = character.brain.mood;

				switch (charMood)
				{
					case Brain.Mood.Hostile:
						particle = effectHostile;
						break;
					case Brain.Mood.Cool:
						particle = effectCool;
						break;
					case Brain.Mood.Neutral:
						particle = effectNeutral;
						break;
					case Brain.Mood.Warm:
						particle = effectWarm;
						break;
					case Brain.Mood.Friendly:
						particle = effectFriendly;
						break;
					default:
						particle = effectNeutral;
						break;                 
				}

				particle.Play();
			}
		}
	}
}
