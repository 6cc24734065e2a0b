/*
 * Represents one participant on the battle grid as a set of components keyed by type, plus a child
 * context holding its template and triggers. Creation runs in a fixed order: name, optional
 * character component, child context, template and triggers, the components the template asks for,
 * then a racial prefix not yet taken by an enemy in the battle. AP and ara changes go through
 * clamped setters that dispatch used or gained records, and UpdateAPBar and UpdateAraBar turn such
 * records into bar events. Damage code asks it for incoming and outgoing modifiers built from
 * buffs, resistance stats and immunities, and movement code asks whether it blocks others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.Combat
{
    public class BattleObject : InstanceVariables, IDamageSource
    {
        public string name;
        public string prefix;
        /// <summary>
        /// Keyed by each component's runtime type, so Get&lt;T&gt; finds a component only when T is
        /// exactly that type. Adding a second component of the same type throws, as Dictionary.Add
        /// rejects duplicate keys.
        /// </summary>
        public Dictionary<Type, BattleObjectComponent> components = new Dictionary<Type, BattleObjectComponent>();
        
        public BattleObjectTemplate template;
        /// <summary>
        /// Current action points and ara. SetAP and SetAra keep these between 0 and their max stat,
        /// but direct writes bypass both the clamp and the records.
        /// </summary>
        public int ap;
        public int ara;
        public Team team;

        /// <summary>
        /// Tracks whether advanced data is showing, so the show and hide events fire only on a real
        /// change; it can also be read as an instance variable.
        /// </summary>
        private bool advancedDataDisplayEnabled = false;
        
        public bool hasBeenRemoved;

        public event Action OnShowAdvancedData;
        public event Action OnHideAdvancedData;

        /// <summary>
        /// Counts every ability's cooldown down by one, stopping at zero, so a cooldown of 1
        /// becomes 0 and stays there. It expects an ActionComponent, as the abilities list is read
        /// from it without a null check.
        /// </summary>
        public void UpdateAbilityCooldowns()
        {
            List<EnemyAbility> abilities = Get<ActionComponent>().abilities;

            foreach (EnemyAbility ability in abilities)
            {
                if (ability.turnsOnCooldown > 0)
                {
                    ability.turnsOnCooldown--;
                }
            }
        }
        
        public event Action<int> OnMoraleChanged; 

        public event Action<PayloadNumberData> OnAPChanged;
        
        public event Action<PayloadNumberData> OnAraChanged;
        
        /// <summary>
        /// Static, so a subscriber hears the death of every battle object; it is raised through
        /// NotifyDied.
        /// </summary>
        public static event Action<BattleObject> OnBattleObjectDied;

        public Context context;

        /// <summary>
        /// Adds only the components whose data the template provides, awaiting each Init before
        /// registering it: health, buffs, movement, blocking, then actions. In both creation paths
        /// it runs after SetTemplate, so it sees the reloaded template.
        /// </summary>
        public async Task Initialize(Context context)
        {
            if (template.GetHealthData() != null)
            {
                HealthComponent healthComponent = new HealthComponent();
                await healthComponent.Init(this, context);
                AddComponent(healthComponent);
            }

            if(template.GetBuffData() != null)
            { 
                BuffComponent buffComponent = new BuffComponent();
                await buffComponent.Init(this, context);
                AddComponent(buffComponent);
            }
            
            if (template.GetMovementData() != null)
            {
                MovementComponent movementComponent = new MovementComponent();
                await movementComponent.Init(this, context);
                AddComponent(movementComponent);
            }

            // Blocking data must be non-null and also pass its own IsNotNull check before a
            // BlockingComponent is made.
            if (template.GetBlockingData() != null && template.GetBlockingData().IsNotNull())
            {
                BlockingComponent blockingComponent = new BlockingComponent();
                await blockingComponent.Init(this, context);
                AddComponent(blockingComponent);
            }

            if (template.GetActionData() != null)
            {
                ActionComponent actionComponent = new ActionComponent();
                // Unlike the other components, ActionComponent is set up from the action data and
                // this object, without the context.
                await actionComponent.Init(template.GetActionData(), this);
                AddComponent(actionComponent);
            }

            
            
        }

        /// <summary>
        /// Answers a few keys directly for scripted lookups. Health is -1 when the object has no
        /// HealthComponent, and any other key goes to the base class.
        /// </summary>
        public override async Task<object> GetInstanceVariable(string key)
        {
            switch (key)
            {
                case "Health":
                case "health":
                    return Get<HealthComponent>()?.hp ?? -1;
                case "Name":
                case "name":
                    return GetName();
                
                case "advancedDataDisplayEnabled":
                    return advancedDataDisplayEnabled;
                
            }

            return await base.GetInstanceVariable(key);
        }
        
        private void AddComponent(BattleObjectComponent component)
        {
	        components.Add(component.GetType(), component);
        }

        /// <summary>
        /// Returns null when no component was stored under exactly typeof(T).
        /// </summary>
        public T Get<T>() where T:BattleObjectComponent
        {
	        components.TryGetValue(typeof(T), out BattleObjectComponent component);
	        return component as T;
        }

        /// <summary>
        /// Blocks on the context lookup by reading Result instead of awaiting it.
        /// </summary>
        public GridSpot GetGridSpot()
        {
            return context.Get<ValueFunctionMyBattleSpot, GridSpot>().Result;
        }

        /// <summary>
        /// Tears down every component, empties the dictionary, then disposes the context and drops
        /// it. Methods that use context fail with a null reference afterwards.
        /// </summary>
        public void Dispose()
        {
	        foreach (BattleObjectComponent component in components.Values)
	        {
		        component.Dispose();
	        }

	        components.Clear();
	        context.Dispose();
	        context = null;
        }
        
        public void SetAdvancedDataDisplay(bool setting)
        {
            if (setting) { TryShowAdvancedData(); }
            else { TryHideAdvancedData(); }
        }
        
        private void TryShowAdvancedData()
        {
            if (advancedDataDisplayEnabled)
            {
                return;
            }
            advancedDataDisplayEnabled = true;
            OnShowAdvancedData?.Invoke();
        }
        
        private void TryHideAdvancedData()
        {
            if (!advancedDataDisplayEnabled)
            {
                return;
            }
            advancedDataDisplayEnabled = false;
            OnHideAdvancedData?.Invoke();
        }

        public  override string ToString()
        {
            return String.Format("{0}: {1}", team, name);
        }

        /// <summary>
        /// Builds the player from the "player" template with a character component wrapping
        /// Game.Instance.player. Starting ara and AP are then set by plain assignment, so no clamp
        /// applies and no used or gained records are dispatched.
        /// </summary>
        public static async Task<BattleObject> CreatePlayer(Context context)
        {
            CharacterComponent characterComponent = new CharacterComponent(Game.Instance.player);
            var playerInstance = await BattleObjectManager.Create(BattleObjectManager.GetTemplate("player"), context, characterComponent);
            playerInstance.ara = Stats.Get<StartingAra>(playerInstance, playerInstance.Get<CharacterComponent>()?.character, context);
            playerInstance.ap = Stats.Get<StartingAP>(playerInstance, playerInstance.Get<CharacterComponent>()?.character, context);
            return playerInstance;
        }

        /// <summary>
        /// Runs the same steps as Init on a fresh instance, and registers it with
        /// BattleObjectManager only after setup finishes.
        /// </summary>
        public static async Task<BattleObject> CreateBattleObject(BattleObjectTemplate template, Context parentContext, CharacterComponent characterComponent = null)
        {
	        BattleObject instance = new BattleObject();
            instance.template = template;
            // The name is resolved against the parent context, because the child context is named
            // after it and does not exist yet.
            instance.name = template.GetName(parentContext);

            if (characterComponent != null)
            {
	            instance.AddComponent(characterComponent);
            }

            // The child context must exist before SetTemplate and Initialize, which both use it.
            // It first stores this object so lookups through the context can find it.
            instance.context = parentContext.CreateChildContext(instance.name);
            await instance.context.Set<ValueFunctionMyBattleObject>(instance);
            // SetTemplate reloads the template by guid through BattleObjectManager and installs
            // its triggers on the new context.
            await instance.SetTemplate(template.GetGuid()); 
            await instance.Initialize(instance.context);
            await instance.AssignPrefix();
            
            
            BattleObjectManager.Add(instance);
            
            return instance;
        }

        /// <summary>
        /// Sets up an existing instance the same way as CreateBattleObject, but does not register
        /// it with BattleObjectManager.
        /// </summary>
        public async Task Init(BattleObjectTemplate template, Context parentContext, CharacterComponent characterComponent = null)
        {
            this.template = template;
            name = template.GetName(parentContext);

            if (characterComponent != null)
            {
                AddComponent(characterComponent);
            }

            context = parentContext.CreateChildContext(name);
            await context.Set<ValueFunctionMyBattleObject>(this);
            await SetTemplate(template.GetGuid());
            await Initialize(context);
            await AssignPrefix();
        }

        /// <summary>
        /// Prefixes come from the template's race. The battle is fetched through the context, and
        /// prefixes already held by its enemies are filtered out before ChooseOne picks one. A race
        /// with no family gets an empty prefix, which GetName treats as no prefix.
        /// </summary>
        private async Task AssignPrefix()
        {
            string race = template.GetRace();
            List<string> prefixes = GetRacialPrefixes(race);
            if (prefixes.Any())
            {
                Battle battle = await context.Get<ValueFunctionMyBattle, Battle>();
                List<string> takenPrefixes = battle.Enemies.Select(x => x.prefix).ToList();
                prefix = prefixes
                    .Where(x => !takenPrefixes.Contains(x))
                    .ChooseOne();
            }
            else
            {
                prefix = "";
            }
        }
        
        /// <summary>
        /// Maps a race string to its family's prefix list. An empty race gives an empty list, and
        /// any race not listed throws.
        /// </summary>
        private static List<string> GetRacialPrefixes(string race)
        {
            BattleFamilyTemplate family = race switch
            {
                "Goblin" => BattleFamilies.GetTemplate("family_goblins"),
                "Skeleton" => BattleFamilies.GetTemplate("family_skeletons"),
                "Wolf" => BattleFamilies.GetTemplate("family_wolves"),
                "Spider" => BattleFamilies.GetTemplate("family_spiders"),
                "Crocodon" => BattleFamilies.GetTemplate("family_crocodons"),
                "Rivals_Fire" => BattleFamilies.GetTemplate("family_Rivals_Fire"),
                "Rivals_Ice" => BattleFamilies.GetTemplate("family_Rivals_Ice"),
                "Rivals_Earth" => BattleFamilies.GetTemplate("family_Rivals_Earth"),
                "Rivals_Storm" => BattleFamilies.GetTemplate("family_Rivals_Storm"),
                "" => null,
                _ => throw new Exception("No prefixes found for race: " + race)
            };

            if (family == null)
            {
                return new List<string>();
            }

            return family.prefixes;
        }

        /// <summary>
        /// Replaces the template and publishes it on the context. It then disposes the context's
        /// old triggers before adding the new template's, so triggers from a previous template do
        /// not stay active.
        /// </summary>
        public async Task SetTemplate(string templateId)
        {
            template = BattleObjectManager.GetTemplate(templateId);

            await context.Set<ValueFunctionMyTemplate>(template);
            
            TriggerManager.Dispose(context);
            TriggerManager.AddTriggersTo(template.triggers, context);
            
        }
        
        
        /// <summary>
        /// Sets ara clamped to 0..MaxAra and dispatches UsedAra for a drop or GainedAra for a rise,
        /// with no record when the clamped value equals the old one. Example: ara 3, value 10 and
        /// MaxAra 5 give ara 5 and GainedAra(5, 3, 5).
        /// </summary>
        public async Task SetAra(int value, Context context)
        {
            int originalValue = ara;
            ara = value;

            int maxAra = Stats.Get<MaxAra>(this, Get<CharacterComponent>()?.character, context);
            
            ara = ara.Clamp(0, maxAra);

            if (ara < originalValue)
            {
                UsedAra record = new UsedAra(ara, originalValue, maxAra, this);
                await context.RecordAndDispatch(record);
            }

            if (ara > originalValue)
            {
                GainedAra record = new GainedAra(ara, originalValue, maxAra, this);
                await context.RecordAndDispatch(record);
            }
        }

        /// <summary>
        /// A relative change: ara 4 adjusted by -6 is clamped to 0 in SetAra.
        /// </summary>
        public async Task AdjustAra(int adjustment, Context context)
        {
            await SetAra(ara + adjustment, context);
        }
        
        /// <summary>
        /// Follows the same rules as SetAra for action points against MaxAP: a value of -2 from ap
        /// 3 gives ap 0 and one UsedAP record.
        /// </summary>
        public async Task SetAP(int value, Context context)
        {
            int originalAP = ap;
            ap = value;
            
            int maxAP = Stats.Get<MaxAP>(this, Get<CharacterComponent>()?.character, context);
            
            ap = ap.Clamp(0, maxAP);
            
            if (ap < originalAP)
            {
                UsedAP record = new UsedAP(ap, originalAP, maxAP, this);
                await context.RecordAndDispatch(record);
            }

            if (ap > originalAP)
            {
                GainedAP record = new GainedAP(ap, originalAP, maxAP, this);
                await context.RecordAndDispatch(record);
            }
        }

        public async Task AdjustAP(int adjustment, Context context)
        {
            await SetAP(ap + adjustment, context);
        }

        /// <summary>
        /// Logs an error and does nothing without a MovementComponent, and silently skips an object
        /// flagged as not movable.
        /// </summary>
        public async Task ForceMove(GridSpot gridSpot)
        {
            MovementComponent movementComponent = Get<MovementComponent>();
            if (movementComponent == null)
            {
                DLogger.Error($"Tried to move BattleObject {name} without a movement component.");
                return;
            }

            if (!movementComponent.canBeMoved)
            {
                return;
            }

            await movementComponent.ForceMove(gridSpot);
        }

        /// <summary>
        /// Creates the PositionComponent on first placement only, then re-parents the context under
        /// the spot's owner context. OnRemoveFromSpot detaches it again by clearing the parent.
        /// </summary>
        public void OnAddToSpot(GridSpot gridSpot)
        {
            PositionComponent positionComponent = Get<PositionComponent>();
            if (positionComponent == null)
            {
                positionComponent = new PositionComponent();
                positionComponent.Init(this, gridSpot);
                AddComponent(positionComponent);
            }

            context.parentContext = gridSpot.ownerContext;
        }
        
        public void OnRemoveFromSpot(GridSpot gridSpot)
        {
            context.parentContext = null;
        }
        
        
        
        
        
        
        /// <summary>
        /// Every crittable damage type gets the same chance of 5 and multiplier of 2. Celestial is
        /// absent from the list, so it never gets a CritDamage entry.
        /// </summary>
        private static readonly int critChance = 5;
        private static readonly int critMultiplier = 2;
        private static List<DamageType> crittableDamageTypes = new List<DamageType>
        {
	        DamageType.Physical,
	        DamageType.Arcane,
	        DamageType.Fire,
	        DamageType.Ice,
	        DamageType.Earth,
	        DamageType.Storm
        };
        
        /// <summary>
        /// Assembles defensive modifiers in order: incoming buff modifiers, a DamageResistance for
        /// each non-zero resistance stat, innate immunities from the HealthComponent, then
        /// immunities granted by buff stat modifiers. A buff-granted immunity is added only when
        /// its type is not yet in the immunity list, which grows as buffs add to it.
        /// </summary>
        public List<DamageComponent> GetIncomingModifiers(Context context)
        {
            List<DamageComponent> modifiers = new List<DamageComponent>();
            GetModifiersFromBuffs(modifiers, context, true);

            List<(Type, DamageType)> resistanceTypes = new List<(Type, DamageType)>();
            resistanceTypes.Add((typeof(PhysicalResistance), DamageType.Physical));
            resistanceTypes.Add((typeof(ArcaneResistance), DamageType.Arcane));
            resistanceTypes.Add((typeof(FireResistance), DamageType.Fire));
            resistanceTypes.Add((typeof(IceResistance), DamageType.Ice));
            resistanceTypes.Add((typeof(EarthResistance), DamageType.Earth));
            resistanceTypes.Add((typeof(StormResistance), DamageType.Storm));
            resistanceTypes.Add((typeof(CelestialResistance), DamageType.Celestial));

            foreach ((Type, DamageType) resistanceType in resistanceTypes)
            {
	            Type stat = resistanceType.Item1;
	            DamageType damageType = resistanceType.Item2;
                int value = Stats.Get(stat, this, Get<CharacterComponent>()?.character, context);
                if (value != 0)
                {
                    modifiers.Add(new DamageResistance(value, damageType));
                }
            }

            // Without a HealthComponent the object has no innate immunities.
            List<DamageType> immunities = Get<HealthComponent>()?.GetImmunities() ?? new List<DamageType>();
            
            foreach (DamageType damageType in immunities)
            {
                modifiers.Add(new DamageImmunity(damageType));
            }

            BuffComponent buffComponent = Get<BuffComponent>();
            if (buffComponent != null)
            {
	            foreach (BattleBuff buff in buffComponent.buffs)
	            {
		            foreach (StatModifier statModifier in buff.myTemplate.statModifiers(buff.context))
		            {
			            if (statModifier.GetStat() is ImmunityStat immunityStat)
			            {
				            DamageType damageType = immunityStat.GetDamageType();
				            if (!immunities.Contains(damageType))
				            {
					            modifiers.Add(new DamageImmunity(damageType, buff));
					            immunities.Add(damageType);
				            }
			            }
		            }
	            }
            }

            return modifiers;
        }

        public List<DamageComponent> GetBuffModifiers(Context context)
        {
            List<DamageComponent> modifiers = new List<DamageComponent>();
            GetModifiersFromBuffs(modifiers, context, false);
            return modifiers;
        }

        /// <summary>
        /// Builds a fresh list on each call, with one entry per crittable damage type.
        /// </summary>
        public List<CritDamage> GetCritModifiers()
        {
	        return crittableDamageTypes
		        .Select(damageType => new CritDamage(critChance, critMultiplier, damageType)).ToList();
        }

        /// <summary>
        /// Appends into the caller's list: buff overrides as they are, then all additive modifiers
        /// wrapped in one ComponentAggregate, which is added even when there are no additives. Does
        /// nothing without a BuffComponent.
        /// </summary>
        private void GetModifiersFromBuffs(List<DamageComponent> modifiers, Context context, bool incoming)
        {
	        BuffComponent buffComponent = Get<BuffComponent>();
            if (buffComponent == null)
            {
	            return;
            }

            (List<DamageComponent> overrides, List<DamageComponent> additives) buffDamageModifiers = buffComponent.GetDamageModifiers(incoming, context);

            List<DamageComponent> overrides = buffDamageModifiers.overrides;
            List<DamageComponent> additives = buffDamageModifiers.additives;
            
            modifiers.AddRange(overrides);
            
            ComponentAggregate aggregate = new ComponentAggregate(additives, "Percentage", 30);
            modifiers.Add(aggregate);
        }
        
        
        
        
        /// <summary>
        /// Joins prefix and name with a space, e.g. prefix "Old" and name "Wolf" give "Old Wolf";
        /// an empty prefix gives the name alone.
        /// </summary>
        public string GetName()
        {
            return prefix == "" ? name : $"{prefix} {name}";
        }

        /// <summary>
        /// Reads the template's isCorpse value, which is false when the template does not set it.
        /// </summary>
        public bool IsCorpse()
        {
            return template.GetTemplateValueOrDefault("isCorpse", false);
        }
        
        public int GetArmor() { return 0; }
        public int GetMaxArmor() { return 0; }
        public int GetMorale() { return 0; }

        /// <summary>
        /// A null stat counts as 0. Otherwise the stat is evaluated with this object's character,
        /// or with none when it has no CharacterComponent.
        /// </summary>
        public int Get(StatData stat, Context context)
        {
            if (stat == null)
            {
                return 0;
            }

            CharacterComponent characterComponent = Get<CharacterComponent>();
            if (characterComponent != null)
            {
                return stat.GetAmount(this, characterComponent.character, context);
            }
            
            return stat.GetAmount(this, null, context);
        }

        /// <summary>
        /// An object with no HealthComponent counts as alive, so IsDead is false for it.
        /// </summary>
        public bool IsAlive()
        {
            return Get<HealthComponent>()?.IsAlive() ?? true;
        }

        public bool IsDead()
        {
            return !IsAlive();
        }

        public bool HasBeenRemoved()
        {
            return hasBeenRemoved;
        }

        /// <summary>
        /// The payload holds the new value, the previous value, a minimum of 0 and the maximum, all
        /// taken from the record.
        /// </summary>
        public void UpdateAPBar(UsedAP record)
        {
            PayloadNumberData payload = new PayloadNumberData(record.ap, record.originalAP, 0, record.maxAP);
	        OnAPChanged?.Invoke(payload);
        }

        public void UpdateAPBar(GainedAP record)
        {
	        PayloadNumberData payload = new PayloadNumberData(record.ap, record.originalAP, 0, record.maxAP);
	        OnAPChanged?.Invoke(payload);
        }

        /// <summary>
        /// Builds the payload from the current AP with old and new values equal and the max re-read
        /// from stats, so it carries no change.
        /// </summary>
        public void UpdateAPBarRemotely()
        {
	        int maxAP = Stats.Get<MaxAP>(this, Get<CharacterComponent>()?.character, context);
	        PayloadNumberData payload = new PayloadNumberData(ap, ap, 0, maxAP);
	        OnAPChanged?.Invoke(payload);
        }
        

        public void UpdateAraBar(UsedAra record)
        {
	        PayloadNumberData payload = new PayloadNumberData(record.ara, record.originalAra, 0, record.maxAra);
	        OnAraChanged?.Invoke(payload);
        }
        
        public void UpdateAraBar(GainedAra record)
        {
	        PayloadNumberData payload = new PayloadNumberData(record.ara, record.originalAra, 0, record.maxAra);
	        OnAraChanged?.Invoke(payload);
        }

        public int PredictDamageOnEntry(BattleObject traveler)
        {
	        return 0;
        }

        public int PredictDamageOnExit(BattleObject traveler)
        {
	        return 0;
        }

        public int PredictDamageOnStay(BattleObject traveler)
        {
	        return 0;
        }
        
        /// <summary>
        /// Passing is allowed for allies, for flying movement, past objects without a
        /// BlockingComponent, and past blockers whose blocksObjects is false.
        /// </summary>
        public bool CanPassThrough(BattleObject obstacle, GridMovement movementData)
        {
	        if (obstacle.team == team)
	        {
		        return true;
	        }

	        if (movementData.isFlying)
	        {
		        return true;
	        }

	        BlockingComponent blocking = obstacle.Get<BlockingComponent>();
	        if (blocking == null)
	        {
		        return true;
	        }
	        
	        return !blocking.blocksObjects;
        }

        /// <summary>
        /// Works like CanPassThrough but ignores team and flying: only a BlockingComponent that
        /// blocks objects prevents sharing a spot.
        /// </summary>
        public bool CanCoexistWith(BattleObject obstacle, GridMovement movementData)
        {
	        BlockingComponent blocking = obstacle.Get<BlockingComponent>();
	        if (blocking == null)
	        {
		        return true;
	        }
	        
	        return !blocking.blocksObjects;
        }
        
        private List<object> GetBuffEffects(string hookID, string effectID)
        {
            throw new Exception("Not re-implemented post merge");
        }
        
        
        public Context GetOwnerContext()
        {
	        return context;
        }
        
        /// <summary>
        /// Stunned means holding any buff whose template guid is in BattleBuffManager.StunBuffs;
        /// IsImmobilized checks ImmobilizedBuffs the same way.
        /// </summary>
        public bool IsStunned()
        {
	        return HasABuffOfType(BattleBuffManager.StunBuffs);
        }
        
        public bool IsImmobilized()
        {
	        return HasABuffOfType(BattleBuffManager.ImmobilizedBuffs);
        }

        /// <summary>
        /// True as soon as any held buff's template guid matches any of the given guids. An object
        /// with no BuffComponent has no buffs and returns false.
        /// </summary>
        private bool HasABuffOfType(params string[] buffGuids)
        {
	        List<BattleBuff> battleBuffs = Get<BuffComponent>()?.buffs ?? new List<BattleBuff>();
	        if (battleBuffs.None())
	        {
		        return false;
	        }

	        foreach (string buffGuid in buffGuids)
	        {
		        if (battleBuffs.Any(x => x.myTemplate.GetGuid() == buffGuid))
		        {
			        return true;
		        }
	        }
	        
	        return false;
        }

        public void NotifyDied()
        {
	        OnBattleObjectDied?.Invoke(this);
        }
    }
    
}
