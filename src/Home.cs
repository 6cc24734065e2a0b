/*
 * Models a town dwelling that holds households and their resident characters, picks its map sprite
 * from the first tenant's wealth, and runs a knock-at-the-door flow for the player. Knocking plays
 * a sound, waits, then asks KnockResult for a resident who is present and is neither a baby nor a
 * player follower. If one is found the door opens into a conversation; otherwise the player may
 * wait outside or enter with a follower who lives here. The alreadyKnocked and insideHouse flags
 * gate those menu options and are saved in BuildingDataRow along with the tenant and resident ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Defiance;
using Defiance.SaveSystem;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Archmage
{
    public class Home : Building
    {
        /// <summary>
        /// Switches between the day and night exterior on whether the sun is up; the interior
        /// picture is set directly in TransitionIntoHouse rather than through this property.
        /// </summary>
        public override string Background
        { 
            get
            {
                if(Game.Instance.Now.IsSunUp())
                    return outsideBackground;
                return outsideBackgroundNight;
            }
        }
        
        /// <summary>
        /// Households living here; the first one decides the sprite in GetSpriteList.
        /// </summary>
        public List<Household> tenants = new List<Household>();
        /// <summary>
        /// Characters counted as living here, used to tell residents from visitors and to pick who
        /// can answer the door.
        /// </summary>
        public List<Character> residents = new List<Character>();

        /// <summary>
        /// Set after a knock nobody answers; it unlocks the wait and enter-with-follower options
        /// and is cleared once the player gets inside.
        /// </summary>
        bool alreadyKnocked = false;
        /// <summary>
        /// Set on entering and cleared on leaving; while true the start menu adds none of its own
        /// options.
        /// </summary>
        bool insideHouse = false;

        [Design]
        public string insideBackground = "Textures/Town/houseInside2";
        [Design]
        public string outsideBackground = "Textures/Town/houseOutside";
        [Design]
        public string outsideBackgroundNight = "Textures/Town/houseOutsideDark";
        public Home() : base()
        {
            name = "Home";
            canVisit = false;
            buildingCategory = BuildingCategory.Dwelling;
            buildingType = BuildingType.Home;
            buildingSize = BuildingSize.Small;
            excludeFromWorldGen = true;
            baseBackground = "Textures/Town/houseOutside";
            openTime = 0;
            closeTime = 24;
            helpText = "Place of residence for those that live in a town.";
            flavorText = "Home! Sweet Home!";
            hasBeds = true;
            alreadyKnocked = false;
            consumesBuildingSlot = false;
        }

        /// <summary>
        /// Replaces both lists with fresh empty ones, so a newly built home starts with no tenants
        /// or residents.
        /// </summary>
        public override void OnBuilt()
        {
            base.OnBuilt();
            tenants = new List<Household>();
            residents = new List<Character>();
        }

        /// <summary>
        /// People present are split with Intersect and Except against residents; for example,
        /// present {A, B, C} with residents {A, D} gives "Residents: A" and "Visitors: B, C". Empty
        /// groups add no line.
        /// </summary>
        protected override string GetToolTipInfoText()
        {
            StringBuilder sb = new StringBuilder($"{Tag.Title(name)}\nType: {buildingCategory}");
            List<Character> peopleHere = GetAllPeopleHere();
            IEnumerable<Character> peopleWhoLiveHere = peopleHere.Intersect(residents);
            IEnumerable<Character> visitors = peopleHere.Except(residents);
            
            if (peopleWhoLiveHere.Any())
            {
                sb.Append("\nResidents: ");
                sb.Append(string.Join(", ", peopleWhoLiveHere.Select(x => x.NameTextColoredBasedonRelationship(x))));
            }

            if (visitors.Any())
            {
                sb.Append("\nVisitors: ");
                sb.Append(string.Join(", ", visitors.Select(x => x.NameTextColoredBasedonRelationship(x))));
            }

            return sb.ToString();
        }

        public override void InitializeInventory(Inventory inventory)
        {
            base.InitializeInventory(inventory);
            // Set after the base call so this count wins over whatever the base assigned.
            inventory.NumberOfSlots = 32;
        }

        /// <summary>
        /// Only residents who are present, not babies and not following the player count; for
        /// example, a present adult, a present baby and a present follower who all live here yield
        /// just the adult.
        /// </summary>
        public List<Character> PeopleReallyHere()
        {
            List<Character> peopleHere = GetAllPeopleHere();
            List<Character> residentsLivingHere = residents.Where(c => !c.IsBaby && !Game.Instance.player.followers.Contains(c)).ToList();
            
            return peopleHere.Intersect(residentsLivingHere).ToList();
        }

        /// <summary>
        /// Check if there is a follower that lives here.
        /// </summary>
        bool IsWithOccupant()
        {
            return GetFollowerWhoLivesHere() != null;
        }


        /// <summary>
        /// Gets the first follower that lives here.
        /// </summary>
        Character GetFollowerWhoLivesHere()
        {
            return Game.Instance.player.followers.Where(c => c.Home == this).FirstOrDefault();
        }

        /// <summary>
        /// Chooses at random among PeopleReallyHere, or returns null when that list is empty.
        /// </summary>
        public override Character SomeoneToAnswerTheDoor()
        {
            List<Character> peopleHere = PeopleReallyHere();
            if (peopleHere.Count > 0)
            {
                return peopleHere.ChooseOne();
            }

            return null;
        }

        /// <summary>
        /// Removes the household from this home and from the town's list and renames the building.
        /// </summary>
        public virtual void MoveOut(Household family)
        {
            name = "Empty House";
            tenants.Remove(family);
            town.households.Remove(family);
        }

        /// <summary>
        /// The house takes the moving family's last name, each member records a move memory, and
        /// the household joins the town's list.
        /// </summary>
        public virtual void MoveIn(System.Random random, Household family)
        {
            tenants.Add(family);
            family.home = this;
            name = family.lastname + " Home";

            foreach (Character person in family.members)
            {
                person.brain.Remember(MemoryType.MovedNewHome, person, null, $"Moved into {name}");
            }

            town.households.Add(family);
        }


        #region NPCs

        protected override void NPCVisitInternal(System.Random random, Character character)
        {
            base.NPCVisitInternal(random, character);

            // NPCs move stuff from their inventories to the home.
            if (character.IsAtHome())
            {
                // Only a character who is at home empties all items and gold into the home's
                // inventory.
                character.inventory.MoveAllItemsAndGold(inventory);
            }
        }

        #endregion

        /// <summary>
        /// With no tenants the small house is used; otherwise the first tenant's wealth picks the
        /// set as shown below.
        /// </summary>
        protected override List<string> GetSpriteList()
        {
            if (tenants is null || tenants.Count == 0)
                return buildingsSmallHouse;

            WealthLevel wealthLevel = tenants[0].GetWealthLevel();
            
            if (wealthLevel == WealthLevel.Average)
                return buildingsSmall;
            // This relies on WealthLevel being ordered, so every level from High up gets the
            // medium sprites and every level below Average gets the small house.
            if (wealthLevel >= WealthLevel.High)
                return buildingsMedium;

            return buildingsSmallHouse;
        }

        protected override string GetSpritePath()
        {
            return SpriteCache.smallBuildingsPath;
        }

        public override bool IsClosed()
        {
            return false;
        }

        /// <summary>
        /// When the screen is rebuilt while inside, the door check runs again, so either someone
        /// present greets the player anew or the flags reset and the start menu returns.
        /// </summary>
        public override void BaseSetupScreen()
        {
            if (insideHouse)
            {
                KnockResult();
            }
            
            ChildSetupScreen();
        }

        protected override void RefreshStartMenu(object payload = null)
        {
            base.RefreshStartMenu(payload);

            // Inside the house only the base menu is shown, without knock or leave entries.
            if (insideHouse)
                return;
            
            Menu.MenuAdd("Knock", "Enter House.", "KNOCK", Knock);

            if (alreadyKnocked)
            {
                Menu.MenuAdd("Wait outside", "Wait for someone to come back home", WaitForOwnerSubmenu);
            }

            // Entering with a follower needs both a prior unanswered knock and a follower whose
            // Home is this house.
            if (alreadyKnocked && IsWithOccupant())
            {
                string name = GetFollowerWhoLivesHere().FirstName;
                Menu.MenuAdd("Enter with " + name, $"Your friend {name} has a key and lets you in.", YourFriendOpensTheDoor);
            }

            Menu.MenuAdd(Tag.Highlight("Leave"), "Exit " + name, "CANCEL", MenuOptionLeaveBuilding);
            // Leaving through the menu's leave callback takes the same path as the Leave option,
            // which also clears insideHouse.
            Menu.RegisterMenuLeaveCallback(MenuOptionLeaveBuilding);
            Messenger.Broadcast(Events.HideNPCDialog);
        }

        protected override void MenuOptionLeaveBuildingInternalAfter(object payload)
        {
            insideHouse = false;
        }

        /// <summary>
        /// Payloads are absolute target hours; at 22.5 they are 23.5, 24.5, 25.5 and 24 for
        /// midnight.
        /// </summary>
        void WaitForOwnerSubmenu(object payload)
        {
            Menu.SetSubMenu(WaitForOwnerSubmenu);
            float now = Game.Instance.Now.Hour;
            Menu.SubMenuAdd("1 Hour", "Wait for up to 1 hour", WaitForOwner, true, now + 1f);
            Menu.SubMenuAdd("2 Hours", "Wait for up to 2 hours", WaitForOwner, true, now + 2f);
            Menu.SubMenuAdd("3 Hours", "Wait for up to 3 hours", WaitForOwner, true, now + 3f);
            Menu.SubMenuAdd("Midnight", "Wait until midnight", WaitForOwner, true, 24f);
        }

        void WaitForOwner(object payload)
        {
            float hoursUntil = (float)payload;
            int hoursWaited = 0;
            float now = Game.Instance.Now.Hour;
            // Runs once per started hour up to the target; from 22.5 to 24 the gap of 1.5 gives
            // two passes and two hours passed. A target at or before now runs no passes and
            // reports zero hours.
            for (int i = 0; i < hoursUntil - now; i++)
            {
                Game.Instance.PassHours(1.0f);
                hoursWaited++;
                // Checked after each hour, so the first resident to be present ends the wait and
                // opens the door.
                Character person = SomeoneToAnswerTheDoor();
                if (person != null)
                {
                    Game.Instance.Notice($"{person.FirstName} arrived and let you in.");
                    SomebodyOpensTheDoorForYou(person);
                    return;
                }
            }

            Game.Instance.Notice($"You have waited {hoursWaited} {(hoursWaited > 1 ? "hours" : "hour")}. Still no one has come by yet.");
        }

        void Knock(object payload)
        {
            // Started without awaiting, so the menu callback returns at once and the result
            // arrives after the delay.
            KnockAsync();
        }
        
        async Task KnockAsync()
        {
            MasterAudioObjectController.PlaySound("ActionDoorKnock");
            // Lets the knock sound play before the outcome appears.
            await Task.Delay(900);

            KnockResult();
        }

        public void KnockResult()
        {
            Character person = SomeoneToAnswerTheDoor();
            if (person != null)
            {
                SomebodyOpensTheDoorForYou(person);
            }
            else
            {
                Game.Instance.Notice("No one answers.");
                Game.Instance.CheckTutorial(Tutorial.NoOneHome);
                insideHouse = false;
                // Marking the knock lets the rebuilt start menu offer waiting and entering with a
                // follower.
                alreadyKnocked = true;
                ShowStartMenu();
            }
        }

        /// <summary>
        /// Whether an inciting incident is going to happen when the character gets here.
        /// </summary>
        public override bool CanTriggerIncitingIncident()
        {
            // Triggers when a d100 roll is at or below the configured chance.
            return utility.d100() <= Constants.chanceIncitingIncidentAtHome;
        }

        async Task TransitionIntoHouse()
        {
            HUDController.Instance.SetBackground(insideBackground);

            // The inventory is named after the home only when it holds something.
            if (HasInventoryWithStuff())
            {
                inventory.name = name;
            }

            alreadyKnocked = false;
            insideHouse = true;
            // The door sound plays 600 ms after the interior background has already been shown.
            await Task.Delay(600);
            MasterAudioObjectController.PlaySound("ActionDoorOpen");
        }

        void SomebodyOpensTheDoorForYou(Character c)
        {
            DoorIsOpenedForYou(c, () => c.GreetThePlayer());
        }

        void YourFriendOpensTheDoor(object payload = null)
        {
            // A follower who lives here greets the player with one of two fixed lines instead of
            // the usual greeting.
            DoorIsOpenedForYou(GetFollowerWhoLivesHere(), () => utility.Choose("It isn't much, but it's home.", "Sorry, it's a bit of a mess."));
        }

        void DoorIsOpenedForYou(Character c, Func<string> getConvoText)
        {
            // Not awaited, so the talk state, current NPC and text are set while the door sound
            // delay is still pending.
            TransitionIntoHouse();
            HUDController.Instance.currentScene.state = "TALK";
            Game.Instance.SetCurrentNPC(c);
            SystemConversation.SetPrimaryConversationText(getConvoText());
        }

        #region Save/Load

        public override ulong CreateDataRow()
        {
            // A home already written during this save returns its existing id, so several
            // references share one row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            BuildingDataRow row = new BuildingDataRow();
            // The row is handed to the save system before its fields are filled by
            // SetBaseLocationRow.
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseLocationRow(this);
            return row.id;
        }

        /// <summary>
        /// Ids are turned back into objects through GetById and appended to the current lists; an
        /// id that is not a Household or Character adds null through the as cast.
        /// </summary>
        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            BuildingDataRow buildingDataRow = row as BuildingDataRow;

            foreach (ulong item in buildingDataRow.tenantsIDs)
            {
                tenants.Add(GameSaveSystem.GetById(item) as Household);
            }
            foreach (ulong item in buildingDataRow.residentsIDs)
            {
                residents.Add(GameSaveSystem.GetById(item) as Character);
            }
        }

        public new class BuildingDataRow : AbstractBuildingDataRow
        {
            public List<ulong> tenantsIDs = new List<ulong>();
            public List<ulong> residentsIDs = new List<ulong>();
            public bool alreadyKnocked;
            public bool insideHouse;

            /// <summary>
            /// Each new row takes the next save id and records its type name as rowType.
            /// </summary>
            public BuildingDataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BuildingDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Builds a Home with constructor defaults and then restores the saved base fields
                // and both flags; tenants and residents are filled later by FillReference.
                Home home = new Home();
                SetBaseLocation(home);
                return home;
            }

            public override void SetBaseLocation(Location location)
            {
                base.SetBaseLocation(location);
                (location as Home).alreadyKnocked = alreadyKnocked;
                (location as Home).insideHouse = insideHouse;
            }

            public override void SetBaseLocationRow(Location location)
            {
                base.SetBaseLocationRow(location);
                
                Home home = location as Home;
                // Each tenant and resident is written through its own CreateDataRow, and the
                // returned ids are kept in list order.
                foreach (ISaveable item in home.tenants)
                {
                    tenantsIDs.Add(item.CreateDataRow());
                }
                
                foreach (ISaveable item in home.residents)
                {
                    residentsIDs.Add(item.CreateDataRow());
                }
                
                alreadyKnocked = home.alreadyKnocked;
                insideHouse = home.insideHouse;
            }
        }

        #endregion
    }
}
