/*
 * Defines a street that serves as a home for households, with fixed alley backgrounds and a start
 * menu that offers only the people list and leaving. The background uses the day or night outside
 * image depending on whether the sun is up, although both are set to the same texture. A household
 * that moves in is linked to this street, and each member remembers the move. Moving out only
 * removes the household from the tenant list. Saving writes a row without a location, and loading
 * returns a new Street.
 */
namespace Archmage
{
    using System;

    public class Street : Home
    {
        public Street() : base()
        {
            buildingType = BuildingType.Street;
            insideBackground = "Textures/Combat/alley-battleground1";
            outsideBackground = "Textures/Combat/alley-battleground1";
            outsideBackgroundNight = "Textures/Combat/alley-battleground1";
            name = "Street";
        }

        public override string Background
        {
            get
            {
                if (Game.Instance.Now.IsSunUp())
                    return outsideBackground;
                return outsideBackgroundNight;
            }
        }

        public override void BaseSetupScreen()
        {
            // The inventory is named after the street only when it holds something, and this
            // happens before the rest of the screen setup runs.
            if (HasInventoryWithStuff())
                inventory.name = name;
            ChildSetupScreen();
        }

        protected override void RefreshStartMenu(object payload = null)
        {
            PeopleList.AddPeopleMenuOption();

            // The same handler is used for the Leave option and as the menu's leave callback, so
            // both ways of leaving behave the same.
            Menu.MenuAdd(Tag.Highlight("Leave"), "Exit " + name, "CANCEL", MenuOptionLeaveBuilding, true);
            Menu.RegisterMenuLeaveCallback(MenuOptionLeaveBuilding);
            // A conversation with someone in the street stays open.
            if (Game.Instance.CurrentNPC == null)
                Messenger.Broadcast(Events.HideNPCDialog);
        }
        #region Tenants

        public override void MoveOut(Household family)
        {
            // Only the tenant list changes, and the household's home reference is not touched
            // here.
            tenants.Remove(family);
            return;
        }

        public override void MoveIn(Random random, Household family)
        {
            tenants.Add(family);
            family.home = this;
            foreach (var character in family.members)
            {
                // Each member stores a move memory labelled with the street's name, for example
                // "Moved into Street".
                character.brain.Remember(MemoryType.MovedNewHome, character, null, "Moved into " + name);
            }
            return;
        }
        #endregion

        public class StreetDataRow : BuildingDataRow
        {
            public StreetDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Street.StreetDataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                return new Street();
            }
        }
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            StreetDataRow r = new Street.StreetDataRow();
            GameSaveSystem.SaveRow(r, this);
            return r.id;
        }
    }
}
