/*
 * Defines the goblin race: green combat text, a grassland and plains habitat on hills, a pool of
 * insulting nicknames, a large first-name list, goblin meat, spiders and wolves as secondary
 * races, and chatty combat lines. When a goblin handles a body, everything the dead character
 * carried goes into the lair's inventory, and the body gets a random wound description. Saving
 * follows the shared pattern: CreateDataRow writes one row per instance, and DataRow.Extract
 * rebuilds a goblin, whose constructor refills the slang lists before SetBaseRace restores the
 * base fields.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class RaceGoblin : Race
    {
        /// <summary>
        /// Picks one nickname from the slang list set in the constructor. No Random is passed, so
        /// this choice does not follow any caller's seed.
        /// </summary>
        public override string Slang()
        {
            return Defiance.utility.ChooseOne<string>(slang);
        }

        /// <summary>
        /// Chosen independently of Slang, so the singular and plural nicknames in one piece of text
        /// need not be the same word. The two lists line up entry by entry, but nothing here relies
        /// on that.
        /// </summary>
        public override string SlangPlural()
        {
            return Defiance.utility.ChooseOne<string>(slangPlural);
        }

        public RaceGoblin()
        {
            type = RaceType.Goblin;
            // Color32 takes bytes, so (118, 255, 0, 255) converts to roughly (0.46, 1, 0, 1) as a
            // Unity Color, an opaque yellow-green.
            this.combatTextColor = (Color)new Color32(118, byte.MaxValue, 0, byte.MaxValue);
            inhabitableEnvironmentTypes = new List<BaseEnvironments>() { BaseEnvironments.Grasslands, BaseEnvironments.Plains };

            inhabitableFeatures = new List<EnvironmentFeatures>() { EnvironmentFeatures.Hill };

            // An empty list: goblins prefer no particular location tags or features.
            preferredLocationFeatures = new List<string>() { };

            // Seven nicknames. The plural list below holds the same seven in the same order.
            slang = new List<string>() {
                "gob",
                "gobber",
                "vermin",
                "trash gnome",
                "slimeskin",
                "greenback",
                "ankle biter"
            };

            slangPlural = new List<string>() {
                "gobs",
                "gobbers",
                "vermin",
                "trash gnomes",
                "slimeskins",
                "greenbacks",
                "ankle biters"
            };
        }

        public override void HandleBody(Lair lair, Body body)
        {
            // The loot goes into the lair's inventory, not onto the ground, unlike the skeleton's
            // HandleBody.
            lair.inventory.Add(body.character.inventory.TakeAllItems(), true);
            // The inner Choose for the body part runs while the array is built, so a part is drawn
            // on every call even when another phrase is picked. A possible result is "The body has
            // one large slash across the neck".
            body.postHandledDescription = "The body " + Defiance.utility.Choose<string>(new string[] 
            {
                "is badly beaten",
                "is covered in small jagged stab wounds",
                "has one large slash across the " + Defiance.utility.Choose<string>(new string[] {"neck","thigh","chest","back","arm","shoulder"}),
                "has been desecrated",
                "is full of crude arrows"
            });

            return;
        }

        public override string GetCharacterFirstName(System.Random random, bool isMale)
        {
            // 49 names, rebuilt on each call. The caller's Random decides which one is returned,
            // and isMale does not affect it.
            List<string> names = new List<string>()
            {
                "Zomdit",
                "Burloc",
                "Kimdaz",
                "Jilzod",
                "Utgrod",
                "Adrit",
                "Bruhgad",
                "Vurgid",
                "Dridrig",
                "Ginzoc",
                "Azhag",
                "Borgut",
                "Gorbad",
                "Gorfang",
                "Grimgor",
                "Morglum",
                "Skarsnik",
                "Gobbla",
                "Snobgob",
                "Chork",
                "Grik",
                "Trax",
                "Snik",
                "Chusnez",
                "Snicnur",
                "Gunko",
                "Cigtiz",
                "Smoktron",
                "Krikkirr",
                "Strax",
                "Gromm",
                "Smik",
                "Strar",
                "Rortrasz",
                "Skrisnomm",
                "Circon",
                "Sticla",
                "Troskoz",
                "Rarsmac",
                "Kror",
                "Smak",
                "Tram",
                "Zos",
                "Knukzo",
                "Chaksumm",
                "Chisnamm",
                "Zukrimm",
                "Zracrec",
                "Tersuz",
            };
            return Defiance.utility.ChooseOne<string>(random, names);
        }

        public override Item MeatType()
        {
            // Returns a new MeatGoblin item on each call, so every caller gets its own instance.
            return new MeatGoblin();
        }

        protected override List<RaceType> GetSecondaryRaceTypes()
        {
            //Its spidergobs and wolfguys
            return new List<RaceType>()
            {
                RaceType.Spider, RaceType.Wolf,
            };
        }

        //Speech//PosTake
        public override List<string> GetSpeechTakeDamage()
        {
            return new List<string>() {
                "Ow!",
                "This one's got teeth!",
                "Hey, no fair!"
            };
        }

        //Speech//Enemy Is Running
        public override List<string> GetSpeechEnemyIsRunning()
        {
            return new List<string>() {
                "I'm outta here!",
                "I didn't sign up for this!",
                "Aaaah!"
            };
        }

        //Speech//Enemy Ally Died
        public override List<string> GetSpeechEnemyAllyDied()
        {
            return new List<string>() {
                "Not him!",
                "How dare you!",
                "This can't be happening!"
            };
        }

        //Speech//Attack
        public override List<string> GetSpeechAttack()
        {
            return new List<string>() {
                "Die, Human!",
                "I'm gonna cut you down!",
                "Here I come!"
            };
        }

        //Speech//Deal Damage - Success
        public override List<string> GetSpeechDealDamageSuccess()
        {
            return new List<string>() {
                "Hahaha!",
                "How's that?",
                "Take that!"
            };
        }

        //Speech//Deal Damage - Fail
        public override List<string> GetSpeechDealDamageFail()
        {
            return new List<string>() {
                "Stay still!",
                "No fair!",
                "How'd you do that?"
            };
        }

        //Speech//On Enemy Dodge
        public override List<string> GetSpeechDodge()
        {
            return new List<string>() {
                "You can't hit me, Human!",
                "Haha!",
                "Missed me!"
            };
        }

        //Speech//Enemy Ally Ran
        public override List<string> GetSpeechEnemyAllyRan()
        {
            return new List<string>() {
                "Wait, don't leave me here!",
                "Hey, where are you going?",
                "Come back!"
            };
        }

        //Speech//Starting
        public override List<string> GetSpeechStartCombat()
        {
            return new List<string>() {
                "Get the human!",
                "Attack " + Game.Instance.player.PronounObject + "!",
                "I'm looking forward to this..."
            };
        }

        //Speech//Starting - Already
        public override List<string> GetSpeechStartCombatAlreadyEncountered()
        {
            return new List<string>() {
                "Looky looky, the human's back!",
                "Back for more, eh?",
                "Looks who's back for round 2.",
            };
        }

        //Speech//Player Companion Ran
        public override List<string> GetSpeechPlayerCompanionRan()
        {
            return new List<string>() {
                "Cowardly human!",
                "That's right, run!",
                "Haha!"
            };
        }

        //Speech//Enemy Start Turn
        public override List<string> GetSpeechStartTurn()
        {
            return new List<string>();
        }

        //Speech//Any Enemy Died
        public override List<string> GetSpeechEnemyDied()
        {
            return new List<string>() {
                "Aaah!",
                "I should have run too!",
                "Help!"
            };
        }

        //Speech//Player Companion Died
        public override List<string> GetSpeechPlayerCompanionDied()
        {
            return new List<string>() {
                "You're next...",
                "Wait... did we actually get one?",
                "Pitiful human.",
            };
        }

        //Speech//Last one left
        public override List<string> GetSpeechOnLastEnemy()
        {
            // Overridden to give no last-enemy lines. Both this method and the turn-start list
            // return empty lists rather than null.
            return new List<string>();
        }

        //Data Saving Stuff

        public override ulong CreateDataRow()
        {
            // Saving the same goblin twice returns the first id, so every reference to one race
            // instance shares one row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            RaceGoblin.DataRow dataRow = new RaceGoblin.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseRaceRow(this);
            return dataRow.id;
        }

        public class DataRow : Race.RaceDataRow
        {
            public DataRow()
            {
                // Takes a new id at construction. rowType is the full name of this nested class,
                // for example "Archmage.RaceGoblin+DataRow".
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(RaceGoblin.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The constructor sets the slang lists and colour again, and SetBaseRace then
                // restores the saved base fields on top.
                RaceGoblin race = new RaceGoblin();
                this.SetBaseRace(race);
                return race;
            }
        }
    }
}
