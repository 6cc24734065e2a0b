/*
 * Defines the gargoyle race. It may live on hills and mountains, prefers scarce locations, always
 * takes the first name "Scar" and speaks formal, boastful lines for each combat event. It assigns
 * no environment types and does not override the secondary race list, so both keep whatever the
 * base Race provides. Saving follows the shared pattern: CreateDataRow writes one row per
 * instance, and Extract rebuilds a gargoyle before restoring the base fields.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class RaceGargoyle : Race
    {
        public RaceGargoyle()
        {
            type = RaceType.Gargoyle;

            inhabitableFeatures = new List<EnvironmentFeatures>() { EnvironmentFeatures.Hill, EnvironmentFeatures.Mountain };
            // Stored as spaced text from ToSpacedString, the same format the Ettin and Skeleton
            // preference lists use. Any code comparing against it must therefore compare text, not
            // enum values.
            preferredLocationFeatures = new List<string>() { EnvironmentTags.Scarce.ToSpacedString() };
        }

        public override string GetCharacterFirstName(System.Random random, bool isMale)
        {
            // A single-entry list, so ChooseOne can only return "Scar". The random and isMale
            // arguments are accepted but do not change the outcome.
            List<string> names = new List<string>()
            {
                "Scar",
            };
            return Defiance.utility.ChooseOne<string>(random, names);
        }

        //Speech//PosTake
        public override List<string> GetSpeechTakeDamage()
        {
            return new List<string>() { "How dare you.", "I am stronger than the pain.", "You shall not overcome me." };
        }

        //Speech//Enemy Is Running
        public override List<string> GetSpeechEnemyIsRunning()
        {
            return new List<string>() { "My life over my pride!", "I admit my weakness!", "I was not prepared!" };
        }

        //Speech//Enemy Ally Died
        public override List<string> GetSpeechEnemyAllyDied()
        {
            return new List<string>() { "You have gone too far.", "You die in honor.", "I shall return to speak of you." };
        }

        //Speech//Attack
        public override List<string> GetSpeechAttack()
        {
            return new List<string>() { "Your fall shall be swift.", "Here I come.", "Are you prepared?" };
        }

        //Speech//Deal Damage - Success
        public override List<string> GetSpeechDealDamageSuccess()
        {
            return new List<string>() { "Do you realize your mistake?", "It is your time.", "Face your fate." };
        }

        //Speech//Deal Damage - Fail
        public override List<string> GetSpeechDealDamageFail()
        {
            return new List<string>() { "You dare mock me?", "You trifle with me.", "I am not done with you yet." };
        }

        //Speech//On Enemy Dodge
        public override List<string> GetSpeechDodge()
        {
            return new List<string>() { "A pathetic attempt.", "Do you see how this will go?", "It is fun to draw this out." };
        }

        //Speech//Enemy Ally Ran
        public override List<string> GetSpeechEnemyAllyRan()
        {
            return new List<string>() { "You disgust me.", "You are a fool.", "You have no place here anymore." };
        }

        //Speech//Starting
        public override List<string> GetSpeechStartCombat()
        {
            return new List<string>() { "You know not the forces you trifle with.", "I shall not miss this opportunity.", "What a grim encounter for you." };
        }

        //Speech//Starting - Already
        public override List<string> GetSpeechStartCombatAlreadyEncountered()
        {
            return new List<string>() { "Only a fool makes a mistake, twice.", "The fool returns.", "There will be no escape this time." };
        }

        //Speech//Player Companion Ran
        public override List<string> GetSpeechPlayerCompanionRan()
        {
            return new List<string>() { "A wise decision.", "Will you also go?", "This is your chance." };
        }

        //Speech//Enemy Start Turn
        public override List<string> GetSpeechStartTurn()
        {
            // There are no turn-start lines; callers receive an empty list, not null.
            return new List<string>();
        }

        //Speech//Any Enemy Died
        public override List<string> GetSpeechEnemyDied()
        {
            return new List<string>() { "So I remain unknown...", "Perhaps I am lesser...", "I overestimated myself..." };
        }

        //Speech//Player Companion Died
        public override List<string> GetSpeechPlayerCompanionDied()
        {
            return new List<string>() { "Join your friend.", "They must be lonely in the afterlife.", "Do you wish to see hell too?" };
        }

        //Data Saving Stuff

        public override ulong CreateDataRow()
        {
            // Returns the id already recorded for this instance. Saving the same gargoyle through
            // several references therefore produces one row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            RaceGargoyle.DataRow dataRow = new RaceGargoyle.DataRow();
            // The row is handed to SaveRow before SetBaseRaceRow fills in the base fields. The id
            // assigned in the row constructor is the value this method returns.
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseRaceRow(this);
            return dataRow.id;
        }

        public class DataRow : Race.RaceDataRow
        {
            public DataRow()
            {
                // Each row takes the next id when it is constructed, so building a DataRow outside
                // a save still uses up an id.
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(RaceGargoyle.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Rebuilt through the parameterless constructor, so the habitat lists come from
                // code. SetBaseRace then copies the saved base fields over them.
                RaceGargoyle race = new RaceGargoyle();
                this.SetBaseRace(race);
                return race;
            }
        }
    }
}
