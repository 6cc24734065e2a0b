/*
 * Nausea lowers Wellbeing, adds miscast and accuracy penalties, and lasts a day outside battle or
 * three turns inside one. Init chooses between these cases by reading Game.Instance.sceneSetup, so
 * the scene at creation fixes both the strength and the length. Setup holds only the name and
 * icon. Extract calls Setup after SetBaseBuff instead of Init, so a loaded buff neither reads the
 * scene nor adds sub-buffs. The target constructor applies the Wellbeing change, and
 * ExpireInternal reverses it when a target is set.
 */
using Defiance;
using SaveSystem = Defiance.SaveSystem;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class Nausea : Buff
    {
        [Serializable]
        public class Parameters
        {
            public int duration = 3;
            public float accuracyPenalty = 20f;
        }

        private Dictionary<string, int> abilityAccuracyReductions = new Dictionary<string, int>();

        [SaveSystem.ForSerializationOnly]
        private Nausea() { }

        private void Setup()
        {
            this.name = "Nausea";
            this.icon = "nausea";
        }

        protected override void Init()
        {
            this.Setup();
            this.durationType = DurationType.None;
            this.buffType = BuffType.Nausea;
            // processCycle is one day of hours, so outside battle the expiration equals one
            // processing cycle.
            this.processCycle = WorldDate.hoursPerDay;
            // Outside battle, strength becomes -10 and a miscast sub-buff is added. Inside battle
            // neither is set here.
            if (Game.Instance.sceneSetup != SceneSetup.InsideBattle)
            {
                this.strength = -10f;
                this.AddSubBuff(BuffType.Miscast, 10f);
                this.SetExpiration((float)this.processCycle);
            }
            else
                this.SetExpiration(3f);
            // The accuracy penalty of 20 applies in either scene.
            this.AddSubBuff(BuffType.AccuracyPenalty, 20f);
        }

        public Nausea(Character _target, string _source = "")
        {
            this.Init();
            this.target = _target;
            this.source = _source;
            // Outside battle this restates the processCycle-hour expiration set in Init; in battle
            // the three-turn expiration from Init is kept.
            if (Game.Instance.sceneSetup != SceneSetup.InsideBattle)
                this.SetExpiration((float)this.processCycle);
            // Both public constructors end with Time counting, replacing the None that Init set.
            this.durationType = DurationType.Time;
            // Outside battle, a target at Wellbeing 40 drops to 30 here, and ExpireInternal adds
            // the 10 back.
            _target.Wellbeing = _target.Wellbeing + this.strength;
        }

        public Nausea(float duration)
        {
            this.Init();
            // This constructor takes no target, so it changes no Wellbeing. Its explicit duration
            // replaces the one Init chose.
            this.SetExpiration(duration);
            this.durationType = DurationType.Time;
        }

        protected override void ExpireInternal()
        {
            // A buff made without a target has no Wellbeing to restore.
            if (this.target == null)
                return;
            this.target.Wellbeing += -this.strength;
        }

        /// <summary>
        /// Overridden with an empty body, so the base StartEffect does not run for nausea.
        /// </summary>
        public override void StartEffect()
        {
        }

        public override string GetTitle()
        {
            return name;
        }

        public override string GetAdditionalDescription()
        {
            return string.Format("\nCannot eat or drink while nauseous.");
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            Nausea.DataRow dataRow = new Nausea.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseBuffRow(this);
            return dataRow.id;
        }

        public class DataRow : Buff.BuffDataRow
        {
            public DataRow() : base()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(Nausea.DataRow).ToString();
            }

            public override SaveSystem.ISaveable Extract()
            {
                Nausea nausea = new Nausea();
                this.SetBaseBuff(nausea);
                // Setup runs after SetBaseBuff, so the name and icon come from Setup rather than
                // from the saved row.
                nausea.Setup();
                return nausea;
            }
        }
    }
}
