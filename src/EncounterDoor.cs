/*
 * Runs the dungeon encounter shown when the player reaches a door that will not open: it builds a
 * title and flavour text from the door's shared data, then offers ways through. Setup runs first
 * and fixes the cost, chance and description values. StartMenu then builds the choices. Bashing
 * spends stamina and may trigger an ambush battle. A key opens a locked door outright. Picking the
 * lock goes through an event-card skill check whose close callback decides the outcome. Every
 * successful path writes the Open state back to the door's shared data, so later visits see the
 * door as open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;

namespace Archmage{

	/// <summary>
	/// Encounter for a single door; the instance holds per-visit menu state, while anything that
	/// must persist, such as state and description, lives on door.doorSharedData.
	/// </summary>
	public class EncounterDoor : Encounter{

		private Door door;
		/// <summary>
		/// Filled in as a side effect of CheckIfPlayerHasKey and passed as the payload of the key
		/// menu entry; stays null when no matching key is carried.
		/// </summary>
		private DungeonKey key = null;
		private int lockDifficulty;
		private float staminaCost;
		private int ambushChance;
		/// <summary>
		/// Empty when the shared data has no color, in which case the title omits it and key labels
		/// read " Key".
		/// </summary>
		private string color = ""; // This is color of door, used for keys
		private SceneDungeon sceneDungeon;

		bool bashAvailable = false;
		bool UnlockWithLockPickAvailable = false;
		/// <summary>
		/// Looked up on every StartMenu; when non-null it scales the bash stamina cost and switches
		/// the bash success text to the crowbar variants.
		/// </summary>
		Crowbar crowbar = null;
		/// <summary>
		/// Looked up only for locked doors; the lockpick menu lambda reads this field when clicked,
		/// not when the menu is built.
		/// </summary>
		Lockpick lockpick = null;

		string description;

		private int maxActionPoints;
		private int currentActionPoints;

		/// <summary>
		/// Fallback descriptions for any state other than Locked, Stuck or Sealed; [material] is
		/// filled in Setup.
		/// </summary>
		static List<string> doorDescriptionChoices = new List<string>(){
			"The [material] door looms large over you.  It refuses to open.",
			"The door refuses to open.  Even after you ask politely.",
			"This door is ordinary in every way but one: it does not open.",
			"The door wholeheartedly resists your every attempt to open it.",
			"The door mocks your futile attempt to open it.",
		};

		static List<string> doorDescriptionChoicesLocked = new List<string>(){
			"The [material] door looms large over you.  It refuses to open.",
			"The door refuses to open.  Even after you ask politely.",
			"This door is ordinary in every way but one: it does not open.",
			"The door wholeheartedly resists your every attempt to open it.",
			"The door mocks your futile attempt to open it.",
			"The door is securely locked.",
			"The door is shut tight with [crude] locking mechanism.",
			"The handle will not unlatch, the door is locked.",
			"The door is completely locked.",
			"This strange door has [number] separate locks.",
			"[crude] lock is in the center of the door.",
			"You push up against the door but it will not budge.  It is locked.",
			"The locked door stares blankly at you.  As if challenging you.",
			"The handle works, the door is simply locked.",
			"As you look at the door lock you ponder its history.  Who made it?  Why?  Who was the last person through this door?  Why did they lock it?  To keep someone, like you, out?  Or to keep something in?",
			"The door is locked.  Why isn't anything easy?",
			"The door is locked.  They were not expecting you.",
	    };

		static List<string> doorDescriptionChoicesStuck = new List<string>(){
			"The [material] door looms large over you.  It refuses to open.",
			"The door refuses to open.  Even after you ask politely.",
			"This door is ordinary in every way but one: it does not open.",
			"The door wholeheartedly resists your every attempt to open it.",
			"The door mocks your futile attempt to open it.",
			"Upon grasping the handle and pushing, the door barely moves.",
			"Grasping the handle releases the latch, but the door refuses to swing on its decayed hinges.",
			"The door opens well enough, but seems to be hitting something behind it.",
			"The door barely budges when you open it.",
			"The handle is broken, the door will not unlatch.",
			"Something on the other side is pulling against the door keeping it closed.",
			"The door appears completely fine.  Further inspection reveals the hinges are warped.",
			"The otherwise normal door's hinges are rusted shut.",
			"The door opens a few inches, then is blocked by rubble.",
			"The door is broken, as if it were attacked.",
			"Someone repeatedly hacked at this door, ruining it forever.",
			"Someone unleashed all their rage upon this door.  You wonder what the door did to deserve it.",
			"The door's surface looks like it was attacked with an axe.  It won't open.",
			"Someone hacked up this door pretty badly.  It will not open.",
			"The decrepit door has gaps in the surface.  Close inspection shows it is barred from the other side.",
			"Someone has hastily barred this door from the other side.",
			"While unlocked, the door is so heavy you can neither push nor pull it open.",
			"As you reach for the iron handle, it falls to pieces in your hand.  There is no way to unlatch it now.",
		};

		/// <summary>
		/// Each entry ends in [lever], which Setup replaces with the hint that a lever opens the
		/// door, so sealed doors never get a Bash option.
		/// </summary>
		static List<string> doorDescriptionSealedChoices = new List<string>(){
			"This door is made from a single smooth piece of [material]. There is no visible handle or hinges and if it wasn't for the doorframe, it wouldn't be obvious it was a door.  The door will not budge. \n\n[lever]",
			"This door is a featureless rectangle recessed in the wall.  There is no clear way to interact with or move it. \n\n[lever]",
			"This door has no handle and appears barred from the other side. \n\n[lever]",
			"The [material] door has no visible handle or latch.  A slight hum emanates from its center.  Touching the door reveals it is vibrating and warm to the touch. \n\n[lever]",
		};

		// On a successful bash:
		static List<string> doorBashChoices = new List<string>(){
			"You heroically smash the door to bits.",
			"You bash the door good.",
			"You destroy the door.",
			"The door eventually succumbs to your onslaught.",
			"Unable to avoid your onslaught, the door crumbles to pieces.",
			"You smash the door to pieces.  It felt pretty good.",
			"You smash the door to pieces.  You then smash the pieces into tinnier pieces.  The door will never get in your way again.",
			"You unleash such punishment upon the door it regretted ever being made.",
			"You unleash all your repressed anger on the door.",
        };

		// Successful bash with crowbar:
		static List<string> doorBashChoicesCrowBar = new List<string>(){
			"You pry the door open.",
			"You slowly, gently, pry the door open.",
			"You start to pry the door open, when suddenly the pressure causes the leveraged part to break off.  You bash the rest of the door to bits with your crowbar.",
			"With great effort you manage to dislodge the door and pry it open.",
			"The door resists, but you and your trusty crowbar prevail!",
        };

		/// <summary>
		/// Appended to the bash text, hence the leading blank line; [race] and [Race] become the
		/// lair race's plural name, plain and capitalised.
		/// </summary>
		static List<string> doorBashChoicesAmbush = new List<string>(){
			"\n\nNearby [race] hear the noise and attack!",
			"\n\nThe racket alerts nearby [race]. They rush into the room and attack!",
			"\n\n[Race] rush into the room and attack!",
        };


		public EncounterDoor(Door _door, SceneDungeon _sceneDungeon)
        {
			door = _door;
			sceneDungeon = _sceneDungeon;

		}

		/// <summary>
		/// Must run before StartMenu, because it sets lockDifficulty, staminaCost, ambushChance,
		/// color and description, which the menu and tooltips read.
		/// </summary>
		public override bool Setup()
        {

			SetupActionPointSystem(false, false, Stat.None);

            #region title
            string state = "";
			// An Open door leaves state empty, so its title starts with a space before the color
			// or material.
			if(door.doorSharedData.GetDoorState() != DoorStates.Open)
				state = door.doorSharedData.GetDoorState().ToString();

            if (door.doorSharedData.color != null ) 
				color = door.doorSharedData.color;

            // Example: state Locked, color "red", material "Iron" gives "Locked red Iron Door";
            // with an empty color the middle part adds nothing.
            titleText = state + " " + (color != string.Empty ? color + " " : color) + door.doorSharedData.MaterialName() + " Door";
            #endregion title

            lockDifficulty = door.doorSharedData.lockDifficulty;
			staminaCost = door.doorSharedData.BashCost();
			ambushChance = door.doorSharedData.BashAmbushChance();
			SetImage(door.doorSharedData.encounterImage);

			//description
			if(door.doorSharedData.generatedDescription == null)
			{
				// Description generation only runs while the shared data has none cached, so
				// revisiting the same door shows the same text rather than a new random pick.
				if(door.doorSharedData.GetDoorState() == DoorStates.Locked)
					description = utility.ChooseOne(doorDescriptionChoicesLocked);

				else if(door.doorSharedData.GetDoorState() == DoorStates.Stuck)
					description = utility.ChooseOne(doorDescriptionChoicesStuck);

				else if(door.doorSharedData.GetDoorState() == DoorStates.Sealed)
					description = utility.ChooseOne(doorDescriptionSealedChoices);
			
				else
					description = utility.ChooseOne( doorDescriptionChoices);
				// Fills [crude] from the listed article-and-adjective phrases; each phrase carries
				// its own article, which is why the templates use "[crude] lock" with no "a".
				description = description.Replace("[crude]", new string[] { "a crude", "a basic", "a makeshift", "a coarse", "an elaborate", "an elegant", "a decorative", "an ornate", "an intricate", "a complicated", "a complex" });
				// [number] becomes a word for a value from RandomRange(2, 5).
				description = description.Replace("[number]", utility.NumberToWord(utility.RandomRange(2, 5)));
				description = description.Replace("[material]", door.doorSharedData.MaterialName().Lowercase());
				description = description.Replace("[Material]", door.doorSharedData.MaterialName());
				description = description.Replace("[lever]", "You'll need to find the corresponding lever to open this door.");
				// Cached on the shared data so it outlives this encounter object.
				door.doorSharedData.generatedDescription = description;
			}
			// Read back from the cache in both branches, so a description generated on an earlier
			// visit wins over anything picked here.
			description = door.doorSharedData.generatedDescription;  

			return true;
		}



		/// <summary>
		/// Also registered as the top menu, so it is re-run to rebuild the choices; each call
		/// re-checks stamina, crowbar, lockpick and key, because these can change between visits.
		/// </summary>
		override public void StartMenu(object payload = null)
        {
			text = description;

			EncounterMenu.Clear();
			EncounterMenu.SetTopMenu(StartMenu);

			UpdateText(text, true);
			bashAvailable = false;

			// Bash is enabled when current stamina covers the base cost, before any crowbar
			// reduction.
			if(Game.Instance.player.Stamina >= staminaCost)
				bashAvailable = true;

			UnlockWithLockPickAvailable = false;
			// Find crowbar
			crowbar = Game.Instance.player.inventory.GetItemOfType(typeof(Crowbar)) as Crowbar;

			// Sealed doors get no Bash entry; Locked and Stuck doors can still be bashed.
			if (door.doorSharedData.GetDoorState() != DoorStates.Sealed)
				EncounterMenu.MenuAdd("Bash", BashToolTip(), Bash, bashAvailable);



			if (door.doorSharedData.GetDoorState() == DoorStates.Locked)
			{

				// Find lockpick
				lockpick = Game.Instance.player.inventory.GetItemOfType(typeof(Lockpick)) as Lockpick;

				if(lockpick != null)
					UnlockWithLockPickAvailable = true;

				// Arguments are evaluated left to right, so CheckIfPlayerHasKey sets the key field
				// before it is passed as the payload; the entry is shown disabled when no matching
				// key is carried.
				EncounterMenu.MenuAdd("Unlock with " + color.Capitalize() + " Key", KeyToolTip(), UnlockWithKey, CheckIfPlayerHasKey(), key);
				EncounterMenu.MenuAdd("Unlock with lockpick", LockPickToolTip(), a => UnlockWithLockPick(lockpick), UnlockWithLockPickAvailable);
			}

			EncounterMenu.MenuAdd("Close", EndEncounter);
		}


		/// <summary>
		/// Scans the inventory for DungeonKey items whose doorID matches this door's shared id; if
		/// several match, the last one found is stored in key.
		/// </summary>
		private bool CheckIfPlayerHasKey()
        {
			bool returnBool = false;
			if(Game.Instance.player.inventory.GetAllItemReferences().OfType<DungeonKey>().ToList().Count >= 1)
            {
				List<DungeonKey> dkList = Game.Instance.player.inventory.GetAllItemReferences().OfType<DungeonKey>().ToList();

				foreach (DungeonKey dk in dkList)
				{
					if (dk.doorID == door.doorSharedData.id)
					{
						key = dk;
						returnBool = true;
					}
				}
			}

			return returnBool;
		}

		public string BashToolTip()
		{
			// [chance] is the raw ambushChance, e.g. 25 shows "25% chance of alerting nearby
			// monsters".
			string returnString = Tag.Title("Bash In Door") + "\nUse all your might to destroy the door.  At least, enough to be able to travel past it." + "\n<style=fail>[chance]% chance of alerting nearby monsters</style>";
			returnString = returnString.Replace("[chance]", ambushChance.ToString());

			returnString = returnString + "\nStamina Cost: [stamina][crowbar]\n<style=success>Success:</style>  Door opens.";
			
			if(crowbar != null)
            {
				// The crowbar's staminaCost acts as a multiplier, e.g. base 20 times 0.5 shows 10;
				// the int cast truncates, so 20 times 0.33 shows 6.
				returnString = returnString.Replace("[stamina]", Tag.Stamina((int)(staminaCost * crowbar.staminaCost)));
				returnString = returnString.Replace("[crowbar]", "\n\tReduced " + Tag.Good(crowbar.Benefit()) + " with crowbar");
			}
			else
            {
				returnString = returnString.Replace("[stamina]", Tag.Stamina((int)staminaCost));
				returnString = returnString.Replace("[crowbar]", "");
			}

			return returnString;
		}

		/// <summary>
		/// Calls CheckIfPlayerHasKey again, so building this tooltip also refreshes the key field.
		/// </summary>
		string KeyToolTip()
        {
			string returnString = Tag.Title("Unlock with [color] Key") + "\n[instruction]\n<style=success>Success:</style>  Door opens.";
            

			if (CheckIfPlayerHasKey())
				returnString = returnString.Replace("[instruction]", "Use the [color] Key.");
			else
				returnString = returnString.Replace("[instruction]", "Find the [color] Key located somewhere on this dungeon level.");

			returnString = returnString.Replace("[color]", color.Capitalize());


			return returnString;

		}

		string LockPickToolTip()
        {
			string returnString = Tag.Title("Pick the Lock - [pickchance]%") + "\n<style=skill>[skill] Skill: [difficulty]</style>\nAttempt to pick the lock with a lockpick. \n<style=fail>Fail:</style>  [break]% chance lockpick will break." + "</style>\n<style=success>Success:</style>  Door opens.";
			// Shows the stealth success chance against lockDifficulty without the lockpick's
			// bonusLockpickingSkill, which only enters the real check in
			// CompleteUnlockWithLockPick.
			returnString = returnString.Replace("[pickchance]", Game.Instance.player.ChanceOfSuccess(Stat.Stealth, lockDifficulty).ToString());
			returnString = returnString.Replace("[skill]", Stat.Stealth.ToSpacedString());
			returnString = returnString.Replace("[difficulty]", lockDifficulty.ToString());

			// The break chance shown is read from a newly built Lockpick, not from the one in the
			// inventory.
			Lockpick tlp = new Lockpick();

			returnString = returnString.Replace("[break]", tlp.breakChance.ToString());

			return returnString;

		}

		void Bash(object payload = null)
        {
				var result =  DarkTonic.MasterAudio.MasterAudio.PlaySound("Action_Door_Break");

				// Queued on the game so the break sound is tracked while other flow continues.
				Game.Instance.soundsWorthWaitingFor.AddSoundEffect(result);

				if(crowbar != null)
				{
					// Overwrites the staminaCost field with the reduced value, so later tooltips
					// and stamina checks in this encounter use it as the new base.
					staminaCost = staminaCost * crowbar.staminaCost;
					crowbar.Use();
				}
				Game.Instance.player.Stamina = Game.Instance.player.Stamina - staminaCost;
				OnBashFinish();
		}


		/// <summary>
		/// Opens the door before the ambush roll, so the door stays open even when a fight follows.
		/// </summary>
		public void OnBashFinish()
		{
			EncounterMenu.Clear();
			door.doorSharedData.SetDoorState(DoorStates.Open);

			if (crowbar != null)
				text = utility.ChooseOne(doorBashChoicesCrowBar);

			else
				text = utility.ChooseOne(doorBashChoices);

			// An ambush happens when the d100 roll is at or below ambushChance; with a chance of
			// 25, a roll of 25 ambushes and 26 does not.
			if (utility.d100() <= ambushChance)
			{
				text = text + utility.Choose(doorBashChoicesAmbush);
				text = text.Replace("[race]", sceneDungeon.dungeon.lair.race.namePlural);
				text = text.Replace("[Race]", sceneDungeon.dungeon.lair.race.namePlural.Capitalize());

				// With an ambush, Fight replaces Close, so the encounter can only end by entering
				// the battle.
				EncounterMenu.MenuAdd("Fight", Fight);
            }
            else
            {
				EncounterMenu.MenuAdd("Close", EndEncounter);
			}

			UpdateText(text);
		}


		void Fight(object payload = null)
		{
			// Ends the encounter first, then starts a medium battle against the lair race on the
			// lair's terrain; any exceptions from the asynchronous spawn are logged.
			EndEncounter();

			Game.Instance.SpawnBattle(sceneDungeon.dungeon.lair.race.GetBasicBattleFamilyGuid(), "medium", sceneDungeon.dungeon.lair.GetBattleTerrainGuid()).DLogMultithreadedExceptions();
		}


		/// <summary>
		/// The payload is the key field captured when the menu was built; this entry is only
		/// enabled when CheckIfPlayerHasKey found a match.
		/// </summary>
		void UnlockWithKey(object payload = null)
        {
			(payload as DungeonKey).Use();
			door.doorSharedData.SetDoorState(DoorStates.Open);

			text = utility.Choose("You unlock the door.", "The key easily unlocks the door.");

			EncounterMenu.Clear();
			EncounterMenu.MenuAdd("Close", EndEncounter);
			UpdateText(text, false);

		}

		void UnlockWithLockPick(Lockpick lockpick)
		{
			// First step of a three-step chain: the card check yields a roll,
			// CompleteUnlockWithLockPick scores it, and UnlockWithLockPickFinal applies the result
			// when the card closes.
			EventCardManager.CardSkillCheck(Stat.Stealth, lockDifficulty, (int roll) => CompleteUnlockWithLockPick(roll, lockpick));
		}


		void CompleteUnlockWithLockPick(int roll, Lockpick lockpick)
		{
			// The lockpick's bonus is added to the skill check here.
			int tlp = lockpick.bonusLockpickingSkill;
			SkillTestResult result = Game.Instance.player.SkillCheck(Stat.Stealth, lockDifficulty, tlp, roll, false);

			string label = "Success!";
			if(result.Fail)
				label = "Fail";

			EventCardData ecd = new EventCardData(label, "stealth", "", EventCardAction.None, null, "", true, result.resultString, result.total.ToString(), result.resultLabels, result.DisplayDifficulty);
			// The result travels as the card payload, so UnlockWithLockPickFinal gets the
			// SkillTestResult only after the player closes the card.
			ecd.onClose = UnlockWithLockPickFinal;
			ecd.payload = result;
			EventCardManager.QueueEventCard(ecd);

		}


		void UnlockWithLockPickFinal(object payload = null)
        {

			List<string> choices = new List<string>();
			string soundName = "";
			// Only a success opens the door; a failure leaves it Locked so the menu can be
			// retried.
			if (((SkillTestResult)payload).Success)
			{
				soundName = "LockpickSuccess";
				choices = new List<string>() { "You work quickly and diligently until… CLICK!  The lock opens.", "You get close several times but slip the pick.  Suddenly, CLICK!  The lock opens.", "The lock was easier than it looked.  The door is now open. ", "You work diligently at the lock, careful not to apply too much pressure, listening closely, then… CLICK!  The lock opens." };

				door.doorSharedData.SetDoorState(DoorStates.Open);

			}
			else
			{
				soundName = "LockpickDrop";
				choices = new List<string>() { "You were making good progress until you dropped the lockpick.", "You were getting close until suddenly you slipped!  Fortunately, the lockpick is intact.", "The lock looked easier than it is.  ", "Either you underestimated the lock or overestimated your ability.  ", "You work diligently at the lock, careful not to apply too much pressure, listening closely, but in the end there was no satisfying click." };
			}

			// The break roll runs after success and failure alike; when it hits, it replaces both
			// the text and the sound and removes the lockpick, but a door already opened stays
			// open.
			if (utility.d100() <= lockpick.breakChance)
			{
				choices = new List<string>() { "You carefully work the lock, listening closely, cautiously pressing each tumbler, then… snap!  Your lockpick broke.", "You were making good progress until the lockpick broke.", "You were getting close when the lockpick suddenly snapped.", "You underestimated the lock's complexity and broke your pick with a slip of the hand." };

				Game.Instance.player.inventory.Remove(lockpick);
				soundName = "LockpickBreak";
			}
			MasterAudioObjectController.PlaySound(soundName, default(UnityEngine.Vector3));

			text = utility.ChooseOne(choices);

			UpdateText(text, false);

			// Every outcome, success or not, ends with only Close on the menu; retrying means
			// reopening the encounter, which re-checks for a lockpick.
			EncounterMenu.Clear();
			EncounterMenu.MenuAdd("Close", EndEncounter);

		}



	}
}
