/*
 * Picks a death reason for a character from a pool built on each call from their sex and their age
 * at death. Reasons that name the character's house or sleep use the character's possessive
 * pronoun. One entry is then chosen from the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using Defiance;
using System.Linq;

namespace Archmage {
	/*
	takes a character and returns a randomly chosen way that the character could die given their sex and death age
	*/
	public static class Death {
		public static string GetDeathReason(Character c, int age) {
			List<string> list = new List<string>();
			//add list based on sex
			if (c.IsMale) {
				// Men get fight and battle deaths and women get childbirth. The counts given to
				// AddMany weight these reasons against the single entries added further down.
				utility.AddMany(list, "Killed in a fight.", 3);
				utility.AddMany(list, "Lost in battle.", 3);
			}
			else {
				utility.AddMany(list, "Complications in childbirth.", 3);
			}
			//add generic list

			utility.AddMany(list, "Sudden illness.", 5);
			utility.AddMany(list, "Lost a long battle with illness.", 5);
			utility.AddMany(list, "Slain defending " + c.PronounPossessive + " house during a raid.", 3);
			utility.AddMany(list, "Died in " + c.PronounPossessive + " sleep.", 3);
			utility.AddMany(list, "A broken heart.", 3);
			utility.AddMany(list, "Captured and presumed dead.", 3);
			utility.AddMany(list, "Missing and presumed dead.", 3);
			utility.AddMany(list, "Killed defending the walls.", 3);
			utility.AddMany(list, "Caught in a fire.", 3);
			utility.AddMany(list, "Died during a peasant revolt.", 3);
			utility.AddMany(list, "Farming accident.", 3);
			//add list based on age
			if (age > 50) {
				utility.AddMany(list, "Natural Causes", 5);
				utility.AddMany(list, "Died of old age.", 3);
				utility.AddMany(list, "Died full of years.", 3);
			}

			// Each of these reasons goes in once, so each is less likely than any reason added
			// with a count.
			list.Add("Burned at the stake for heresy.");
			list.Add("Suicide.");
			list.Add("Struck by lightning.");
			list.Add("Fell down a gorge.");
			list.Add("Fell over a cliff.");
			list.Add("Fell down a ravine.");
			list.Add("Succumbed to burns.");
			list.Add("Succumbed to wounds.");
			list.Add("Killed by an animal.");
			list.Add("Froze.");
			list.Add("Starved.");
			list.Add("Mudered.");
			list.Add("Missing never found.");
			list.Add("Hit by a carriage.");
			list.Add("Killed in battle.");
			list.Add("Fell from a horse.");
			list.Add("Kicked by a donkey.");
			list.Add("Fell from the roof.");
			list.Add("Drowned.");
			// This text also comes from the male branch, so for men it carries more weight than
			// the other single-entry reasons.
			list.Add("Killed in a fight.");
			list.Add("Executed for treason.");
			list.Add("Hung as a criminal.");
			list.Add("Poisoned.");
			list.Add("Crushed by falling rock.");
			list.Add("Trapped in a mudslide.");
			list.Add("Killed when building collapsed.");
			list.Add("Earthquake.");
			list.Add("Caught in snowstorm while travelling.");
			list.Add("Fishing accident.");
			list.Add("Fell through the ice.");
			list.Add("Hunting accident.");
			list.Add("Mauled by a bear.");
			list.Add("Captured by goblins.");
			list.Add("Bitten by giant spider.");
			list.Add("Captured by giant.");
			list.Add("Caught at night by wolves.");
			list.Add("Killed by bandits.");
			list.Add("Caught in forest fire.");
			list.Add("Taken by giant bird.");
			list.Add("Slain by orc.");
				
			return utility.ChooseOne(list);
		}
	}
}
