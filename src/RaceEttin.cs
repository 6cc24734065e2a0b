/*
 * Defines the Ettin race. The constructor fixes where it may live and which location traits it
 * prefers. The overrides supply a fixed first name, the allied secondary races and the short
 * combat lines chosen for each battle event. The nested DataRow carries the race through saves:
 * CreateDataRow writes the base race fields into a new row only the first time an instance is
 * saved, and Extract builds a fresh RaceEttin from a row and lets the base class restore the
 * shared fields.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class RaceEttin : Race
    {
        public RaceEttin()
        {
            type = RaceType.Ettin;
            inhabitableEnvironmentTypes = new List<BaseEnvironments>() { BaseEnvironments.Tundra };
            inhabitableFeatures = new List<EnvironmentFeatures>() { EnvironmentFeatures.Mountain };

            // Holds text rather than enum values so that one list can mix an EnvironmentTags entry
            // with an EnvironmentFeatures entry. Both go through ToSpacedString, so any code
            // matching against this list must produce the same spaced text.
            preferredLocationFeatures = new List<string>() { EnvironmentTags.Abundant.ToSpacedString(), EnvironmentFeatures.Mountain.ToSpacedString() };
        }

        public override string GetCharacterFirstName(System.Random random, bool isMale)
        {
            // The list has one entry, so every Ettin gets the first name "Scar". The random and
            // isMale arguments make no difference to the result.
            List<string> names = new List<string>()
            {
                "Scar",
            };
            return Defiance.utility.ChooseOne<string>(random, names);
        }

        protected override List<RaceType> GetSecondaryRaceTypes()
        {
            //Allies with Goblins, Bandits, and Wild Boars
            return new List<RaceType>()
            {
                RaceType.Goblin, RaceType.Bandit, RaceType.Boar,
            };
        }

        //Speech//PosTake
        public override List<string> GetSpeechTakeDamage()
        {
            return new List<string>() { "No!", "Pain!", "Hurt!" };
        }

        //Speech//Enemy Is Running
        public override List<string> GetSpeechEnemyIsRunning()
        {
            return new List<string>() { "Run!", "Flee!", "Fear!" };
        }

        //Speech//Enemy Ally Died
        public override List<string> GetSpeechEnemyAllyDied()
        {
            return new List<string>() { "Friend!", "No!", "Mad!" };
        }

        //Speech//Attack
        public override List<string> GetSpeechAttack()
        {
            return new List<string>() { "Die!", "Now!", "Come!" };
        }

        //Speech//Deal Damage - Success
        public override List<string> GetSpeechDealDamageSuccess()
        {
            return new List<string>() { "Hurt!", "Crush!", "Kill!" };
        }

        //Speech//Deal Damage - Fail
        public override List<string> GetSpeechDealDamageFail()
        {
            return new List<string>() { "Stop!", "Still!", "Stay!" };
        }

        //Speech//On Enemy Dodge
        public override List<string> GetSpeechDodge()
        {
            return new List<string>() { "Laugh!", "Dumb!", "Slow!" };
        }

        //Speech//Enemy Ally Ran
        public override List<string> GetSpeechEnemyAllyRan()
        {
            return new List<string>() { "Stop!", "No!", "Turn!" };
        }

        //Speech//Starting
        public override List<string> GetSpeechStartCombat()
        {
            // The player's object pronoun is read on each call and capitalized because it stands
            // alone as a shout, for example "Him!" or "Her!". Game.Instance.player must be set
            // before combat speech is requested.
            return new List<string>() { "Die!", "Snack!", Game.Instance.player.PronounObject.Capitalize() + "!" };
        }

        //Speech//Starting - Already
        public override List<string> GetSpeechStartCombatAlreadyEncountered()
        {
            return new List<string>() { "You again!", "Snack back!", Game.Instance.player.PronounObject.Capitalize() + "!" };
        }

        //Speech//Player Companion Ran
        public override List<string> GetSpeechPlayerCompanionRan()
        {
            return new List<string>() { "Laugh!", "Left!", "Lone!" };
        }

        //Speech//Enemy Start Turn
        public override List<string> GetSpeechStartTurn()
        {
            return new List<string>();
        }

        //Speech//Any Enemy Died
        public override List<string> GetSpeechEnemyDied()
        {
            return new List<string>() { "How?", "Death.", "Dark.", "Fear." };
        }

        //Speech//Player Companion Died
        public override List<string> GetSpeechPlayerCompanionDied()
        {
            return new List<string>() { "Next!", "Laugh!", "Die!" };
        }

        //Data Saving Stuff

        public override ulong CreateDataRow()
        {
            // An instance that visitedObjects already holds returns its recorded id instead of
            // writing a second row. Several references to one race therefore share a single row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            RaceEttin.DataRow dataRow = new RaceEttin.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseRaceRow(this);
            return dataRow.id;
        }

        public class DataRow : Race.RaceDataRow
        {
            public DataRow()
            {
                // Each construction uses up a fresh id, so a row should only be created when it is
                // actually being saved.
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(RaceEttin.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Rebuilds through the parameterless constructor, so the habitat and preference
                // lists come from code again. SetBaseRace then applies the saved base fields on
                // top.
                RaceEttin race = new RaceEttin();
                this.SetBaseRace(race);
                return race;
            }
        }
    }
}
