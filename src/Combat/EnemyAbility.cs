using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat {
    /// <summary>
    /// An enemy ability built from a template, with its own context, triggers and cooldown.
    /// </summary>
    public class EnemyAbility : Ability
    {
        public EnemyAbilityTemplate template;

        public int turnsOnCooldown;
        public BattleObject battleObject;
        public Context ownerContext;
        /// <summary>
        /// The owner context must exist before SetTemplate, which writes into it.
        /// </summary>
        public async Task Init(string templateID, BattleObject battleObject) {
            ownerContext = new Context(battleObject.context, "Ability");

            await ownerContext.Set<ValueFunctionMyAbility>(this);
            await SetTemplate(templateID);
            turnsOnCooldown = CalculateCooldownOffset();
            // battleObject is only assigned after SetTemplate, so nothing called during
            // SetTemplate can read it from this field.
            this.battleObject = battleObject;
        }

        public async Task SetTemplate(string templateID) {
            template = EnemyAbilityManager.GetEnemyAbilityTemplate(templateID);
            await ownerContext.Set<ValueFunctionMyTemplate>(this.template);
            // Existing triggers on the context are cleared before adding new ones, so calling
            // SetTemplate again does not leave duplicate triggers.
            TriggerManager.Dispose(ownerContext); //just in case.            
            TriggerManager.AddTriggersTo(this.template.triggers, ownerContext);
            this.name = this.template.name;
            this.abilityGuid = this.template.guid;
        }

        public override async Task Execute(Context context, BattleObject target) {
            await new AbilityPerformed()
            { ability = this, target = target, caster = battleObject }
                .RecordAndDispatch(context);
        }

        /// <summary>
        /// Checks run in order: cooldown, then front row for melee, then trigger conditions, then
        /// line of sight.
        /// </summary>
        public override async Task<bool> MeetsPrerequisites(GridSpot spot, Context context, BattleObject? target) {
            if (turnsOnCooldown > 0) {
                return false;
            }

            if (template.isMelee && !spot.IsInFrontRow()) {
                return false;
            }

            // The checks run in a child context so the spot and target values set here stay out of
            // the caller's context.
            var c = context.CreateChildContext("TurnPossibility");
            await c.Set<ValueFunctionTargetAbilitySpot>(spot);
            if (target != null) {
                await c.Set<ValueFunctionTargetBattleObject>(target);
            }
            foreach (var trigger in this.template.triggers) {
                foreach (var e in trigger.events) {
                    // Only triggers listening for the ability event can veto the ability.
                    if (e.funcRef == EventManager.GetEvent<EventAbility>()) {
                        if (!await trigger.AreConditionsMet(c)) {
                            return false;
                        }
                    }
                }
            }

            if (!template.requirePlayerLOS) {
                return true;
            }
            return BlockingComponent.HasLineOfSightToPlayer(spot);
        }

        public bool IsStandardAction() {
            return template.isStandardAction;
        }

        public bool IsSpecialAction() {
            return !template.isStandardAction;
        }

        /// <summary>
        /// Whether an ability is targeted is taken from isHarmful.
        /// </summary>
        public bool IsTargeted() {
            return template.isHarmful;
        }

        public string GetDescription() {
            return "used " + template.name;
        }

        public string GetName() {
	        return this.template.name;
        }

        /// <summary>
        /// Without a fixed offset, the cooldown starts at a random value between 0 and cooldown.
        /// </summary>
        int CalculateCooldownOffset() {
            if (!this.template.HasCooldownOffset()) {
                return utility.RandomRange(0, this.template.cooldown);
            }
            return this.template.cooldownOffset;
        }

        public async Task<List<BattleObject>> GetTargets(GridSpot spot, BattleObject caster, Battle battle)
        {
            BattleGrid grid = battle.grid;
            
            //This part is easy. It's self-targeted? Return self! This is for like Pyromaniac, most likely.
            if (template.targetType == EnemyAbilityTargetTypes.self) {
                // Self-targeted abilities return only the caster, before the harmful or melee
                // checks are made.
                return new List<BattleObject>(new[] { caster });
            }
            
            //Alright. A bit harder. Is this ability harmful?
            if (template.isHarmful) {
                //Melee harmful ability? Find our foes in front of us. SCREAM needs this, at least.
                if (template.isMelee) {
                    return grid.GetCardinalNeighbors(spot.position)
                        .Select((x) => x.GetPrimary()).Where(x => battle.AreEnemies(caster, x)).ToList();
                }

                //Ranged harmful ability? Ok, this is like "shoot a fireball" num
                //In this case, we basically ONLY target the player, because the enemy casting a harmful
                //spell means attacking the player directly, since they're our foe.
                List<BattleObject> targets = new List<BattleObject>();
                // Ranged harmful abilities list every player-side unit and every prop, whatever
                // the distance.
                targets.AddRange(battle.PlayerSide);
                targets.AddRange(battle.Props);
                return targets;
            }
            
            
            //Alright, this must be a friendly ability.            

            //Melee friendly ability? Find our allies near us.
            if (template.isMelee) {
                // Each neighbouring spot's primary object is passed to AreFriends as is; empty
                // spots are not filtered out.
                return grid.GetCardinalNeighbors(spot.position)
                    .Select((x) => x.GetPrimary()).Where(x => battle.AreFriends(caster, x)).ToList();
            }

            //Ranged friendly ability? Ok, this is like "heal the most injured player" or something.
            return battle.Enemies;
        }

        public Context GetOwnerContext() {
	        return ownerContext;
        }

        /// <summary>
        /// Clears every field, so the ability cannot be used again until Init runs.
        /// </summary>
        public void Dispose() {
	        this.template = null;
	        this.turnsOnCooldown = 0;
	        this.battleObject = null;
	        this.ownerContext.Dispose();
	        this.ownerContext = null;
        }
        public override string ToString() => template.name;
    }
}
