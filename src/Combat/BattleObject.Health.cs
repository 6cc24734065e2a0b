/*
 * Tracks a battle object's hit points and its protection, a pool that absorbs damage before hit
 * points, along with immunities and base resistances read from its template. In Init, player
 * characters take hit points from the character and maximum protection from a stat that is
 * recomputed on every armor change; other objects take hit points from the template's maxHP.
 * ReceiveDamage spends protection first, dispatches a TookDamage record and calls Die once hit
 * points reach 0. Die dispatches a death record, removes the object from the battle and notifies
 * the quest system. FireEventsFor and FireEventsHealed raise the public events from the given
 * record or value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Archmage.TypeConversion;
using Defiance;
using UnityEngine;

namespace Archmage.Combat
{
    public class HealthComponent : BattleObjectComponent
    {
        public HealthComponentTemplate data;

        /// <summary>
        /// Absorbs damage before hp in ReceiveDamage, and is capped at maxProtection when it is
        /// restored or when the maximum drops.
        /// </summary>
        public int protection;
        public int maxProtection;

        public int hp;

        public BattleObject battleObject;

        public List<DamageType> immunities = new List<DamageType>();
        public Dictionary<StatData, int> baseResistances = new Dictionary<StatData, int>();

        public event Action<TookDamage> TakeDamage;
        public event Action<int> OnHealthChanged;
        public event Action<int> OnProtectionChanged;
        public event Action<int> OnMaxProtectionChanged;
        public event Action<PayloadNumberData> Heal;
        public event Action OnDie;

        /// <summary>
        /// Evaluated from MaxHPStat on every call; the character is passed as null for objects
        /// without a CharacterComponent.
        /// </summary>
        public int GetMaxHP()
        {
            Character character = battleObject.Get<CharacterComponent>()?.character;
            return Stats.Find("MaxHPStat").GetAmount(battleObject, character, battleObject.context);
        }

        public bool IsAlive()
        {
            return hp > 0;
        }

        private bool IsDead()
        {
            return !IsAlive();
        }

        public async Task ReceiveDamage(Damage damageInstance, Context context)
        {
            // Dead objects ignore damage, so no record is dispatched for them.
            if (IsDead()) return;

            int finalDamage = damageInstance.GetFinalDamageAmount();
            int priorHealthValue = hp;
            int priorProtectionValue = protection;
            // Protection absorbs damage first. With protection 5 and 8 damage, protection goes to
            // -3, so 3 damage carries over to hp and protection is set to 0. With protection 10
            // and 4 damage, protection falls to 6, and the else branch subtracts the 4 absorbed,
            // leaving 0 for hp.
            protection -= finalDamage;
            if (protection < 0)
            {
                finalDamage = protection * -1;
                protection = 0;
            }
            else finalDamage -= priorProtectionValue - protection;

            // Fully absorbed damage still dispatches a TookDamage record with hp unchanged, so the
            // loss of protection is reported.
            if (finalDamage <= 0)
            {
                TookDamage recordWithoutDamage = new TookDamage(
                    damageInstance, 
                    battleObject, 
                    priorHealthValue, 
                    hp, 
                    GetMaxHP(),
                    priorProtectionValue, 
                    protection, 
                    maxProtection);
                
                await recordWithoutDamage.RecordAndDispatch(context);

                return;
            }

            hp -= finalDamage;
            // Hit points are floored at 0, which also makes IsDead true for the death check below.
            if (hp < 0) hp = 0;

            TookDamage record = new TookDamage(
                damageInstance,
                battleObject,
                priorHealthValue, 
                hp, 
                GetMaxHP(),
                priorProtectionValue, 
                protection, 
                maxProtection);
            
            await record.RecordAndDispatch(context);
            
            if (IsDead()) await Die(context);
        }

        public async Task Die(Context context)
        {
            hp = 0;
            // The spot stays null for objects without a PositionComponent; it is read for the
            // death record before the object is removed from the battle.
            GridSpot spot = null;
            PositionComponent positionComponent = battleObject.Get<PositionComponent>();
            if (positionComponent != null)
            {
                spot = positionComponent.currentSpot;
            }

            await context.RecordAndDispatch(new BattleObjectDied(battleObject, spot));

            SceneCombat.battle.RemoveBattleObject(battleObject);

            QuestSystem.Instance.OnKill(battleObject);
        }

        public int GetBaseResistance(StatData stat)
        {
            if (!baseResistances.ContainsKey(stat)) return 0;

            return baseResistances[stat];
        }

        /// <summary>
        /// Returns a copy, so callers that add or remove entries do not change this component's
        /// immunities.
        /// </summary>
        public List<DamageType> GetImmunities()
        {
            return new List<DamageType>(immunities);
        }

        /// <summary>
        /// Recomputes maxProtection from MaximumProtectionStat and lowers current protection if it
        /// now exceeds the new maximum; Init subscribes this method to the player's armor changes.
        /// Example: protection 8 with a new maximum of 5 leaves protection at 5.
        /// </summary>
        public void OnMaximumProtectionChanged(Context context)
        {
            StatData maximumProtectionStat = Stats.Find("MaximumProtectionStat");
            maxProtection = 0;
            maxProtection += battleObject.Get(maximumProtectionStat, context);
            int oldProtectionValue = protection;
            if (maxProtection < protection) protection = maxProtection;
            OnMaxProtectionChanged?.Invoke(maxProtection);

            if (oldProtectionValue != protection) OnProtectionChanged?.Invoke(maxProtection);
        }

        /// <summary>
        /// Restored protection is capped at the maximum: with a maximum of 10, protection 7 and 5
        /// restored, protection ends at 10.
        /// </summary>
        public void RestoreProtection(Context context, int protectionRestored)
        {
            protection += protectionRestored;
            if (protection > maxProtection)
            {
                protection = maxProtection;
            }

            OnProtectionChanged?.Invoke(protection);
        }

        public async Task Init(BattleObject battleObject, Context context)
        {
            data = battleObject.template.GetHealthData();
            this.battleObject = battleObject;

            maxProtection = 0;

            Character character = battleObject.Get<CharacterComponent>()?.character;
            // Only players get a stat-based maximum protection and the armor subscription; other
            // objects keep maxProtection at 0, so they start with no protection.
            if (character is Player)
            {
                OnMaximumProtectionChanged(context);
                Player player = (Player)character;
                player.OnChangeArmor += OnMaximumProtectionChanged;
                hp = (int)character.HP;
            }
            else hp = data.maxHP.Get<int>(context);
            // Protection starts full, at the maximum computed just above.
            protection = maxProtection;

            foreach (string immunityString in data.immunities)
            {
                // Strings that do not convert to a DamageType are skipped without a log.
                if (TypeConverterManager.TryConvertTo(immunityString, out DamageType immunity))
                {
                    immunities.Add(immunity);
                }
            }

            foreach (HealthComponentTemplate.ResistanceData resistanceData in data.resistances)
            {
                // The stat is found by capitalizing the configured name and appending "
                // Resistance". A missing stat, or a second entry for the same stat, is logged as a
                // warning and skipped, so the first entry wins.
                StatData resistanceStat = Stats.Find(resistanceData.stat.Capitalize() + " Resistance");

                if (resistanceStat == null)
                {
                    DLogger.Error($"No resistance stat found for {resistanceData.stat}. Ignoring.",
                        ErrorSeverity.Warning, ProcessTag.CombatEngine);
                    continue;
                }

                if (baseResistances.ContainsKey(resistanceStat))
                {
                    DLogger.Error(
                        $"Multiple resistances found for {resistanceData.stat}. Just using the first one ({baseResistances[resistanceStat]}).",
                        ErrorSeverity.Warning, ProcessTag.CombatEngine);
                    continue;
                }

                baseResistances.Add(resistanceStat, resistanceData.resistance);
            }
        }

        public void FireEventsHealed(int newHP)
        {
            PayloadNumberData payloadData = new PayloadNumberData(newHP);
            Heal?.Invoke(payloadData);
        }

        public void FireEventsFor(TookDamage tookDamage)
        {
            TakeDamage?.Invoke(tookDamage);
            OnHealthChanged?.Invoke(tookDamage.resultingHP);
            OnProtectionChanged?.Invoke(tookDamage.resultingProtection);
        }

        public void FireEventsFor(BattleObjectDied deathEvent)
        {
            OnDie?.Invoke();
            battleObject.NotifyDied();
        }

        public override void Dispose()
        {
            data = null;
            baseResistances?.Clear();

            // The armor handler is removed from the current game's player only when a game
            // instance exists; the events are then cleared so their subscribers are released.
            if (Game.Instance != null)
            {
                Game.Instance.player.OnChangeArmor -= OnMaximumProtectionChanged;
            }

            battleObject = null;
            TakeDamage = null;
            OnHealthChanged = null;
            OnProtectionChanged = null;
            OnMaxProtectionChanged = null;
            Heal = null;
            OnDie = null;
        }
    }

    public class HealthComponentTemplate : TemplateWithEvaluates
    {
        public EvaluateValue maxHP;
        public List<string> immunities;
        public List<ResistanceData> resistances;

        public class ResistanceData
        {
            public string stat;
            public int resistance;
        }

        protected override void Validate()
        {
            ValidateVariableExists(nameof(maxHP));
        }
    }
}
