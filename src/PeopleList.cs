
/*
 * Builds the People option and the submenu that lists everyone at the player's location besides
 * the player. Choosing a person meets and visits them, makes them the current NPC, shows their
 * greeting and opens the talk menu. The same option is also added from the talk menu at home.
 */
namespace Archmage
{
    /// <summary>
    /// Generates a menu of all the unknown people in a location
    /// </summary>
    public class PeopleList : InteractionNPC
    {
        public PeopleList() : base()
        {
            menuToAppearIn.Add("START");
            menuToAppearIn.Add("HEXSTART");
            title = "TODO: ADD TITLE";
            description = "TODO: ADD DESCRIPTION";
            command = "PEOPLE";
            relationshipMin = Relationship.AmbivalentMin();
            relationshipMax = 100000;
            successRelationship = 0;
            wellbeingGainSpeaker = 0;
            duration = 0;
        }
        /// <summary>
        /// Skips the base enablement checks and adds the option with its live head count.
        /// </summary>
        public override void GenerateMenuCommand(Scene s, Character npc)
        {
            AddPeopleMenuOption();
        }

        protected override bool SpecialRequirementsMet(Character npc)
        {
            Location l = Game.Instance.player.currentLocation;

            // don't include self
            int adjust = 0;

            // in a building, the innkeeper doesn't count when they are
            // the only other person there, because you are renting the
            // room from them
            if (l is Building)
            {
                adjust = 1;
            }
            if (l is Home)
            {
                adjust = 0;
            }

            // Example: in a building with one person here, 1 > 1 is false and the option is
            // hidden; a second person makes it appear.
            return (l.GetAllPeopleHere().Count > adjust);
        }

        /// <summary>
        /// Generates a secondary menu of all the unknown people in the room
        /// </summary>
        private static void PeopleMenu(object payload)
        {
            // Registers this method as the active submenu before filling it.
            Menu.SetSubMenu(PeopleMenu);
            if (Game.Instance.CurrentNPC != null)
            {
                SystemConversation.SetPrimaryConversationText("Who would you like to speak with?");
            }

            Location l = Game.Instance.player.currentLocation;
            foreach (Character c in l.GetAllPeopleHere())
            {
                if (c == Game.Instance.player)
                    continue;
                string toolTip = c.FullName;

                // People listed here whose own location differs get that location's name, or
                // "elsewhere" when it is null, appended to their name.
                if (c.currentLocation != l)
                {
                    toolTip += $" ({c.currentLocation?.name ?? "elsewhere"})";
                }

                Menu.SubMenuAdd(toolTip, c.FirstImpression, "PEOPLESELECT", PersonSelect, true, c);
            }
        }
        private static void PersonSelect(object payload)
        {
            Character c = payload as Character;
            c.Meet(Game.Instance.player);
            c.Visit(Game.Instance.player.currentLocation);
            // TalkMenu at the end reads the current NPC, so this must come first.
            Game.Instance.SetCurrentNPC(c);

            SystemConversation.SetPrimaryConversationText(c.GreetThePlayer());

            InteractionTalkMenu.TalkMenu(null);
        }

        public static void AddPeopleMenuOption()
        {
            // The count excludes the player, matching the entries PeopleMenu lists.
            Menu.MenuAdd($"People ({Game.Instance.player.currentLocation.GetAllPeopleHere().FindAll(c => c != Game.Instance.player).Count})", "Talk with other people here.", "PEOPLE", PeopleMenu);
        }
    }
}
