/*
 * Runs an inn encounter about a comic performer whose act is going badly. ExecuteEncounterChoice
 * first clears the current choices. Only for the START id does it set the scene text and list
 * seven responses, so any other id leaves the list empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Defiance;
using QFSW.QC;
using QFSW.QC.Actions;
using TMPro;
using DG.Tweening;
using UnityEngine.Video;
using UnityEngine.UI;

namespace Archmage
{
	public class EncounterInnComedy : Encounter
	{
		object payload;

		void Start()
		{
			titleText = "The Performer";
		}

		public EncounterInnComedy (object payload)
		{
		}

		protected override void ExecuteEncounterChoice (EncounterChoice choice)
		{
			choices.Clear ();

			if (choice.id == "START") {
				text = "A performer is bumbling his way through a comedy routine.  It is so bad, it's almost funny.";

				List<EncounterChoice> c = new List<EncounterChoice> ();
				// Six of the seven options carry an empty id, so only Leave, with id CANCEL, can
				// be told apart by id once picked.
				c.Add (new EncounterChoice ("", "Shout out a snide comment, proving who is funnier. (Perform)", false, "", 0, null, null));
				c.Add (new EncounterChoice ("", "Instigate nearby patrons to boo him off stage (Persuade)", false, "", 0, null, null));
				c.Add (new EncounterChoice ("", "Afterward, praise the performer for their courage (Persuade)", false, "", 0, null, null));
				c.Add (new EncounterChoice ("", "Speak with the performer on how the act could be improved. (Composition)", false, "", 0, null, null));
				c.Add (new EncounterChoice ("", "Privately tip 33gp for their effort", false, "", 0, null, null));
				c.Add (new EncounterChoice ("", "Draw the performer out back and beat them silly (Strength)", false, "", 0, null, null));
				c.Add (new EncounterChoice ("CANCEL", "Leave", false, "", 0, null, null));

				// Copies the local list into choices in order, so Leave is listed last.
				foreach (EncounterChoice ch in c) {
					choices.Add (ch);
				}
			}


		}

		void Fight (int d20Value)
		{
			
		}
	}
}
