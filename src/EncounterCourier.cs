/*
 * Runs a short branching encounter in which an injured courier asks the player to carry an urgent
 * letter to a town mayor. Setup chooses the courier, the destination mayor, a due date two days
 * out, a small reward and one of four injury stories. ExecuteEncounterChoice moves through the
 * dialogue by choice id. START leads to INVESTIGATE or IGNORE. INVESTIGATE leads to HELPWALK,
 * ACCEPT or DECLINE, and HELPWALK repeats ACCEPT or DECLINE. IGNORE, DECLINE and ACCEPT lead to
 * NEXT, the only choice built with true. Only ACCEPT changes game state: the courier meets the
 * player and remembers the help.
 */
using Defiance;

namespace Archmage
{
    public class EncounterCourier : Encounter
    {
        public Character courier;
        public Character destination;
        public WorldDate due;
        /// <summary>
        /// Chosen once in Setup so the same injury story is shown every time INVESTIGATE is
        /// reached.
        /// </summary>
        private string whatHappened = "";
        public override bool Setup()
        {
            SetupActionPointSystem(false, false);
            courier = SourceSomeonefromNearby(16, 24, false);
            destination = SourceTown(24).Mayor;
            // The due date starts from the current game time and is moved two days ahead.
            due = Game.Instance.Now;
            due.AddDays(2);
            reward = TreasureMaster.GetSmallReward();
            // The d4 roll selects one of the four injury stories, one per face 1 to 4.
            int n = utility.d4();
            if (n == 1)
                whatHappened = "Oh, fool that I am! I was enjoying the sunlight, tripped, and sprained my ankle.";
            if (n == 2)
                whatHappened = "Watch your step!  Something must have bit me! I felt a slight prick in my foot and now my leg is froze!";
            if (n == 3)
                whatHappened = "Oh this old war injury is acting up again.  My leg is locked, I can barely move.";
            if (n == 4)
                whatHappened = "I heard wolves howling, so I hurried my pace.  Alas it was not enough! A wolf jumped from the brush and chased me down. I barely managed to beat it off with my torch.  You can see his handywork in these gashes here and here.";
            return true;
        }

        protected override void ExecuteEncounterChoice(EncounterChoice choice)
        {
            // The list is rebuilt from scratch for every choice, so an id that matches none of the
            // branches below leaves no choices.
            choices.Clear();
            if (choice.id == "START")
            {
                text = $"In the distance you see a {courier.GenderByAge} leaning up against a tree..";
                choices.Add(new EncounterChoice("INVESTIGATE", "Investigate...", false));
                choices.Add(new EncounterChoice("IGNORE", "Ignore.", false));
            }
            if (choice.id == "IGNORE")
            {
                text = $"You go around so {courier.Pronoun} cannot see you.";
                choices.Add(new EncounterChoice("NEXT", "Continue...", true));
            }
            if (choice.id == "INVESTIGATE")
            {
                text = whatHappened;
                text += $"\nPlease, I beg you, this letter is urgent and MUST reach {destination.FullName} of {destination.Hometown.name} by {due}.  If it doesn't arrive in time I will lose my job or worse!  Are you going that way, can you take it for me?";
                choices.Add(new EncounterChoice("HELPWALK", "Help him walk...", false));
                choices.Add(new EncounterChoice("ACCEPT", "Agree to deliver the letter.", false));
                choices.Add(new EncounterChoice("DECLINE", "Decline.", false));

            }
            if (choice.id == "DECLINE")
            {
                text = string.Format("You decline, and walk away.");
                choices.Add(new EncounterChoice("NEXT", "Continue...", true));
            }
            if (choice.id == "HELPWALK")
            {
                text = $"I appreciate the gesture, but I will only slow you down.  This letter must reach {destination.Hometown} as soon as possible.";
                choices.Add(new EncounterChoice("ACCEPT", "Agree to deliver the letter.", false));
                choices.Add(new EncounterChoice("DECLINE", "Decline.", false));
            }
            if (choice.id == "ACCEPT")
            {
                text = "Oh thank you, thank you! I'll be sure to tell " + courier.Hometown.Mayor.FullName + " of your assistance with this urgent matter";
                choices.Add(new EncounterChoice("NEXT", "Continue...", true));
                // Meeting comes before the interaction, and the courier's memory of the help gets
                // a random score between 20 and 30.
                courier.Meet(Game.Instance.player);
                courier.Interact(MemoryType.Adventure, "Agreed to deliver letter", Game.Instance.player, utility.RandomRange(20, 30));
            }
        }
    }
}
