/*
 * Defines the skeleton race: undead that live in desert, bog or tundra on mountains, prefer scarce
 * places, yield bonemeal as meat, count spiders as a secondary race and speak solemn lines about
 * death and rising again. Handling a body drops the dead character's inventory to the ground
 * rather than into the lair and writes a random wound description. Nicknames come from separate
 * singular and plural lists, and saving follows the shared pattern of one row per instance.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class RaceSkeleton : Race
    {
        /// <summary>
        /// Picks from the singular list without a Random argument, independently of SlangPlural.
        /// </summary>
        public override string Slang()
        {
            return Defiance.utility.ChooseOne<string>(slang);
        }

        /// <summary>
        /// The plural list has eight entries to the singular list's seven, and "abominations"
        /// appears only there, so the two lists are not matched by index.
        /// </summary>
        public override string SlangPlural()
        {
            return Defiance.utility.ChooseOne<string>(slangPlural);
        }

        public override string GetCharacterFirstName(System.Random random, bool isMale)
        {
            // Two names, chosen with the caller's Random; isMale does not affect the result.
            List<string> names = new List<string>()
            {
                "Bones",
                "Scrape",
            };
            return Defiance.utility.ChooseOne<string>(random, names);
        }

        public RaceSkeleton()
        {
            type = RaceType.Skeleton;
            // Three environment types, more than any other race in these files sets. The mountain
            // feature below is shared with the ettin, gargoyle and scorpion.
            inhabitableEnvironmentTypes = new List<BaseEnvironments>() { BaseEnvironments.Desert, BaseEnvironments.Bog, BaseEnvironments.Tundra };

            inhabitableFeatures = new List<EnvironmentFeatures>() { EnvironmentFeatures.Mountain };

            preferredLocationFeatures = new List<string>() { EnvironmentTags.Scarce.ToSpacedString() };

            slang = new List<string>() {
                "skel",
                "shambler",
                "tomber",
                "rotter",
                "rattler",
                "deader",
                "eyesore"
            };

            slangPlural = new List<string>() {
                "skels",
                "shamblers",
                "tombers",
                "rotters",
                "rattlers",
                "abominations",
                "deaders",
                "eyesores"
            };
        }

        public override void HandleBody(Lair lair, Body c)
        {
            // The items are dropped where the body lies and do not go to lair.inventory, unlike in
            // the goblin's version.
            c.character.DropInventoryToGround();
            // One of five phrases is appended and stored in postHandledDescription, for example
            // "The body has magical burn marks".
            c.postHandledDescription = "The body " + Defiance.utility.Choose<string>(new string[] 
            {
                "has one deep puncture",
                "has several rusty stab wounds",
                "has magical burn marks",
                "has been cleaved almost in half",
                "is full of ancient arrows"
            });
            return;
        }

        protected override List<RaceType> GetSecondaryRaceTypes()
        {
            //Allies with Spiders
            return new List<RaceType>()
            {
                RaceType.Spider,
            };
        }

        public override Item MeatType()
        {

            // Skeletons yield a new Bonemeal item on each call where other races yield meat.
            return new Bonemeal();
        }

        //Speech//PosTake
        public override List<string> GetSpeechTakeDamage()
        {
            return new List<string>() { "You desecrate the dead?", "Your effort is in vain.", "We do not feel pain." };
        }

        //Speech//Enemy Is Running
        public override List<string> GetSpeechEnemyIsRunning()
        {
            return new List<string>() { "Forgive me, my kindred.", "I mean no dishonor to my brethren.", "Who am I to decide your time?" };
        }

        //Speech//Enemy Ally Died
        public override List<string> GetSpeechEnemyAllyDied()
        {
            return new List<string>() { "We mourn not for fallen, they shall rise once more.", "We do not fear dying again.", "In honor we fall again." };
        }

        //Speech//Attack
        public override List<string> GetSpeechAttack()
        {
            return new List<string>() { "Join our bond.", "Become one with us.", "I come to bring you home." };
        }

        //Speech//Deal Damage - Success
        public override List<string> GetSpeechDealDamageSuccess()
        {
            return new List<string>() { "Return to dust.", "We will welcome you.", "Enter rest." };
        }

        //Speech//Deal Damage - Fail
        public override List<string> GetSpeechDealDamageFail()
        {
            return new List<string>() { "You merely delay the inevitable.", "We will not miss next time.", "You think you stand a chance?" };
        }

        //Speech//On Enemy Dodge
        public override List<string> GetSpeechDodge()
        {
            return new List<string>() { "We outpace the living?", "We expected more.", "We are unimpressed." };
        }

        //Speech//Enemy Ally Ran
        public override List<string> GetSpeechEnemyAllyRan()
        {
            return new List<string>() { "Coward.", "Why should they fear death?", "Why should we fear death?" };
        }

        //Speech//Starting
        public override List<string> GetSpeechStartCombat()
        {
            return new List<string>() { "Life is meaningless... as futile as chasing after the wind.", "Join us.", "Let yourself fall, and rise again with us." };
        }

        //Speech//Starting - Already
        public override List<string> GetSpeechStartCombatAlreadyEncountered()
        {
            // Reads the player's possessive pronoun on each call, as in "...has found her
            // courage.". This list has two lines where most have three.
            return new List<string>() { "Look, the coward has found " + Game.Instance.player.PronounPossessive + " courage.", "You won't escape death again." };
        }

        //Speech//Player Companion Ran
        public override List<string> GetSpeechPlayerCompanionRan()
        {
            return new List<string>() { "Coward.", "They will be return, one way or another.", "No courage to face their future." };
        }

        //Speech//Enemy Start Turn
        public override List<string> GetSpeechStartTurn()
        {
            return new List<string>();
        }

        //Speech//Any Enemy Died
        public override List<string> GetSpeechEnemyDied()
        {
            // Four lines here, one more than most speech lists.
            return new List<string>() { "You cannot defeat death.", "We will come for you again.", "Perhaps it is not your time.", "Though I fall, I will rise again." };
        }

        //Speech//Player Companion Died
        public override List<string> GetSpeechPlayerCompanionDied()
        {
            return new List<string>() { "A new companion.", "Another joins the brethren.", "We welcome your companion into the afterlife." };
        }

        public override List<string> GetSpeechOnLastEnemy()
        {
            // Overridden to return an empty list, so there are no last-enemy lines.
            return new List<string>();
        }

        //Data Saving Stuff

        public override ulong CreateDataRow()
        {
            // A skeleton already in visitedObjects returns its stored id, so one instance is
            // written once however many times it is reached.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            RaceSkeleton.DataRow dataRow = new RaceSkeleton.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseRaceRow(this);
            return dataRow.id;
        }

        public class DataRow : Race.RaceDataRow
        {
            public DataRow()
            {
                // Takes the next id when the row is created. rowType names this nested class, so
                // the row can be told apart from other race rows.
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(RaceSkeleton.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The constructor restores the habitat and slang lists from code, and SetBaseRace
                // then applies the saved base fields.
                RaceSkeleton race = new RaceSkeleton();
                this.SetBaseRace(race);
                return race;
            }
        }
    }
}
