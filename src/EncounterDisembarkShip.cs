/*
 * Shows the ship captain's farewell as the party leaves the ship, with one of two texts chosen by
 * whether a glowstone was handed over before. The first time, the captain gives it; on later
 * visits the captain reminds the player they still hold it. The constructor fixes the captain and
 * flag, Setup only sets the title, and StartMenu builds the text plus a single Continue that ends
 * the encounter.
 */
using System.Text;
using Defiance;

namespace Archmage
{
    public class EncounterDisembarkShip : Encounter
    {
        private Character captain;
        private bool previouslyGaveGlowstone;

        public EncounterDisembarkShip(Character captain, bool previouslyGaveGlowstone)
        {
            this.captain = captain;
            this.previouslyGaveGlowstone = previouslyGaveGlowstone;
        }

        public override bool Setup()
        {
            titleText = "Disembark Ship";
            return true;
        }

        public override void StartMenu(object payload = null)
        {
            EncounterMenu.Clear();
            // StartMenu registers itself as both the top menu and the menu display, so returning
            // to either redraws this same farewell.
            EncounterMenu.SetTopMenu(StartMenu);
            EncounterMenu.menuDisplay = StartMenu;
            var sb = new StringBuilder();

            if (!previouslyGaveGlowstone)
            {
                sb.Append($"{captain.NameEx} bids you farewell, and hands you a glowstone. ");
                // The captain's pronoun is capitalized because it opens the sentence.
                sb.AppendFormat("{0} tells you, \"Here is a glowstone. Use it when you want us to come back and pick you up. ", utility.CapitalizeWords(captain.Pronoun));
                sb.Append("It's very expensive, I want it back!\"");
            }
            else
            {
                sb.Append($"{captain.NameEx} bids you farewell. ");
                sb.AppendFormat("{0} tells you, \"Don't forget, you still have my glowstone. ", utility.CapitalizeWords(captain.Pronoun));
                sb.Append($"Use it when you want us to come back and pick you up. ");
                sb.Append("It's very expensive, I want it back!\"");
            }

            text = sb.ToString();

            UpdateText(text, true);

            EncounterMenu.MenuAdd("Continue", EndEncounter);
        }
    }
}
