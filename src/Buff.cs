/*
 * Defines a status effect on a character, which can be timed or permanent: it carries flat,
 * percentage and experience skill adjustments, character stat adjustments, immunities and
 * resistance chances, plus the save row that persists it. A buff is built in one of two ways. From
 * a template id, SetTemplate loads the template, moves its triggers into the buff's own Context
 * and copies display data, and then SetInitialBuffValuesFromTemplate fills in adjustments and
 * timing. Without a template, CreateGenericBuff and the Add methods build it. Time and Uses buffs
 * advance through TryRunProcessCycle against game time, Turns buffs through
 * TryProcessDurationTurn, and all of them end through IsExpired and Expire. CreateDataRow and
 * BuffDataRow.Extract write and rebuild the fields, and FillReference afterwards resolves the
 * saved object ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Archmage.BuffSystem;
using Archmage.Combat;
using Archmage.DataStructure;
using Archmage.GameEvaluates;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	/// <summary>
	/// Subclasses customise behaviour through the virtual Init, StartEffect, ProcessInternal and
	/// ExpireInternal hooks; this class never calls Init, so each subclass constructor calls it
	/// itself.
	/// </summary>
	public class Buff : InstanceVariables, ISaveable
	{
		[Design]
		public string name;
		public float power;
		public bool isCancelled = false;
		[Design]
		public int duration;
		/// <summary>
		/// Set when a template is applied or SetExpiration runs; GetLifetimeInMinutes measures from
		/// it and returns 0 while it is null.
		/// </summary>
		public WorldDate creationDate;
		/// <summary>
		/// Only read for Time buffs; it also caps how far TryRunProcessCycle catches up.
		/// </summary>
		public WorldDate expirationDate;
		[Design]
		public DurationType durationType;
		[Design]
		public SpawnType spawnType = SpawnType.None;
		/// <summary>
		/// Interval in game minutes between process cycles; 0 or less disables TryRunProcessCycle
		/// and the cycle time texts.
		/// </summary>
		public int processCycle = 60;
		/// <summary>
		/// Game time of the next due cycle; while null no cycles run, and OnApply fills it in.
		/// </summary>
		public WorldDate runNext;
		[Design]
		public int value = 1;
		public bool isEnchantment = false;
		[Design]
		public int maxInstances = 1;
		[Design]
		public BuffType buffType;
		public List<BuffData> buffTypes = new List<BuffData>();
		public Character target;
		public object source = null;
		public BuffManager buffManager;
		public float strength;
		public bool isStackable;
		public int willMax = 1000;
		public bool reportUpdates = true;
		[Design]
		public bool showStrength = false;
		public int stacks = 1;
		[Design]
		public bool showIcon = true;
		[Design]
		public string icon;
		[Design]
		public CombatColor color;
		[Design]
		public SortedDictionary<Stat, float> skillAdjustments = new SortedDictionary<Stat, float>();
		/// <summary>
		/// Keyed by StatData found from the template's modifiers; saved by stat name and looked up
		/// again on load.
		/// </summary>
		public Dictionary<StatData, float> characterStatsAdjustments = new Dictionary<StatData, float>();
		[Design]
		public SortedDictionary<Stat, float> skillPercentageAdjustments = new SortedDictionary<Stat, float>();
		[Design]
		public SortedDictionary<Stat, float> skillExpAdjustments = new SortedDictionary<Stat, float>();
		[Design]
		public Dictionary<BuffType, float> resistChances = new Dictionary<BuffType, float>();
		[Design]
		public List<BuffType> immunities = new List<BuffType>();
		[Design]
		public List<BuffType> removeBuffsOnAdd = new List<BuffType>();
		/// <summary>
		/// Replaced by a new guid in the constructor; GetHashCode returns its hash.
		/// </summary>
		public string guid = "";
		/// <summary>
		/// Latched by Expire so the expire event and ExpireInternal run at most once.
		/// </summary>
		private bool isExpired;
		public bool ignoreImmunities = false;
		public BuffSystem.BuffTemplate template;
		/// <summary>
		/// Per-buff evaluation context: it resolves ValueFunctionMyBuff and ValueFunctionMyTemplate
		/// to this buff and its template, receives the template's triggers, and is disposed with
		/// the buff.
		/// </summary>
		private Context context;

		/// <summary>
		/// Every instance registers itself with Buffs, including those rebuilt from a save, and
		/// gets a fresh context and guid; the context setup is waited on synchronously.
		/// </summary>
		public Buff()
		{
			Buffs.AddBuff(this);
			context = new Context(null, nameof(Buff));
			context.Set<ValueFunctionMyBuff>(this).Wait();
			guid = System.Guid.NewGuid().ToString();
		}

		public Context GetOwnerContext()
		{
			return context;
		}

		public async Task SetParentContext(Context parentContext)
		{
			context.parentContext = parentContext;
		}

		public async Task InitializeContextChain(Context parentContext)
		{
			await SetParentContext(parentContext);
		}

		/// <summary>
		/// SetTemplate is waited on so the template and its triggers are in place before
		/// SetInitialBuffValuesFromTemplate reads the template and evaluates stat modifiers against
		/// the context.
		/// </summary>
		public static Buff CreateFromTemplateId(string templateId)
		{
			Buff buff = new Buff();
			buff.SetTemplate(templateId).Wait();
			
			buff.SetInitialBuffValuesFromTemplate();
			return buff;
		}

		/// <summary>
		/// Serves buff-specific keys, including formatted time strings, and passes every other key
		/// to the base class. Matching is case-sensitive: "Duration" is handled here, "duration" is
		/// not.
		/// </summary>
		public override async Task<object> GetInstanceVariable(string key)
		{
			switch (key)
			{
				case "strength":
					return strength;
				case "stacks":
					return stacks;
				case "Duration":
					return duration;
				case "DurationText":
					return GetDurationText();
				case "ProcessTimeText":
					return GetProcessTimeText();
				case "NextProcessTimeText":
					return GetNextProcessTimeText();
			}
			
			return await base.GetInstanceVariable(key);
		}

		/// <summary>
		/// Only strength and stacks are writable here. The value is unboxed directly, so it must
		/// already be a boxed float or int respectively, or the cast throws.
		/// </summary>
		public override async Task SetInstanceVariable(string key, object value)
		{
			switch (key)
			{
				case "strength":
					strength = (float)value;
					return;
				case "stacks":
					stacks = (int)value;
					return;
			}

			await base.SetInstanceVariable(key, value);
		}

		/// <summary>
		/// Formats the minutes remaining until expirationDate; empty for any buff that isn't
		/// Time-based.
		/// </summary>
		private string GetDurationText()
		{
			if (durationType != DurationType.Time) return "";
			return TimeUIText.GetDescriptiveTime((ulong)(expirationDate - Game.Instance.Now).InMinutes);
		}

		/// <summary>
		/// Describes the cycle length itself, so a processCycle of 60 is described as 60 minutes;
		/// empty when cycles are off or unscheduled.
		/// </summary>
		private string GetProcessTimeText()
		{
			if (processCycle == 0 || runNext == null) return "";
			return TimeUIText.GetDescriptiveTime((ulong)processCycle);
		}

		private string GetNextProcessTimeText()
		{
			if (processCycle == 0 || runNext == null) return "";
			return TimeUIText.GetDescriptiveTime((ulong)(runNext - Game.Instance.Now).InMinutes);
		}

		/// <summary>
		/// Copies template data into the runtime fields. The adjustments use Add, so this expects
		/// empty dictionaries and each stat listed once; a repeated stat throws. Zero amounts are
		/// skipped, so a stat only appears in a dictionary when it has a nonzero effect.
		/// </summary>
		private void SetInitialBuffValuesFromTemplate()
		{
			buffType = template.Type;
			
			if (template.StatAdjustments != null)
			{
				foreach (BuffStatAdjustmentTemplate adjustment in template.StatAdjustments)
				{
					Stat stat = adjustment.Stat;
					int amount = adjustment.AdjustByAmount;
					int percent = adjustment.AdjustByPercent;
					int expPercent = adjustment.AdjustEXPGainsByPercentage;
					
					if (amount != 0)
						skillAdjustments.Add(stat, amount);
					if(percent != 0)
						skillPercentageAdjustments.Add(stat, percent);
					if (expPercent != 0)
						skillExpAdjustments.Add(stat, expPercent);
				}
			}

			if (template.StatModifiers != null)
			{
				foreach (StatModifier modifier in template.StatModifiers)
				{
					StatData statData = Combat.Stats.Find(modifier.stat);
					// The amount is evaluated against this buff's context, so it can depend on the
					// values the context exposes; it is stored as an int.
					int amount = modifier.GetAmount(context);

					if (statData != null) 
					{
						characterStatsAdjustments.Add(statData, amount); 
						continue;
					}
					
					// A modifier whose stat name has no StatData is logged and skipped, and the
					// remaining modifiers still load.
					DLogger.Error("Couldn't find StatData for " + modifier.stat);
				}
			}

			// Permanent buffs use DurationType.None, which IsExpired never treats as timed out.
			if (template.IsPermanent)
			{
				durationType = DurationType.None;
			}
			else
			{
				// The template gives minutes and duration is kept in hours: with WorldDate.hour as
				// minutes per hour, 90 minutes gives duration 1 and an expiration 90 minutes from
				// now. Anything under an hour gives 0 and is logged.
				int minutes = template.Duration;
				durationType = DurationType.Time;
				duration = minutes / WorldDate.hour;
				expirationDate = Game.Instance.Now.AddMinutes((ulong)minutes);
				if (duration == 0)
				{
					DLogger.Error(878, "Buff from " + template.Id + " has a duration of 0.");
				}
			}

			isStackable = template.IsStackable;
			
			creationDate = Game.Instance.Now;
			// The local shadows the field. The first cycle is due one full cycle after creation,
			// so 60 schedules runNext an hour ahead.
			int processCycle = template.ProcessCycle;
			this.processCycle = processCycle;
			runNext = Game.Instance.Now.AddMinutes((ulong)processCycle);
		}

		/// <summary>
		/// Copies name, icon and showIcon from the template and maps immunity names to BuffType.
		/// Only the two withdrawal names are recognised; any other string is ignored. Does nothing
		/// without a template id.
		/// </summary>
		private void TempOverrideBuffValuesWithDataDirectly()
		{
			if (template == null || template.Id == null) return;
			
			name = template.Name;
			icon = template.Icon;
			showIcon = template.showIcon;
			
			if(template.GrantsImmunityToBuffs != null)
				foreach (string grant in template.GrantsImmunityToBuffs)
				{
					if (grant == "AlcoholWithdrawal")
						immunities.Add(BuffType.AlcoholWithdrawal);
					if (grant == "GamblingWithdrawal")
						immunities.Add(BuffType.GamblingWithdrawal);
				}
		}
		
		/// <summary>
		/// An unknown id sets template to null and returns before anything else changes, so earlier
		/// triggers stay. Otherwise the triggers already on the context are disposed before the
		/// template's are added, so calling this again replaces triggers rather than doubling them.
		/// </summary>
		public async Task SetTemplate(string templateId)
		{
			template = Buffs.TryGetBuffTemplate(templateId);
			
			if (template == null)
				return;

			await context.Set<ValueFunctionMyTemplate>(template);

			TriggerManager.Dispose(context);
			TriggerManager.AddTriggersTo(template.triggers, context);
			
			TempOverrideBuffValuesWithDataDirectly();
		}

		/// <summary>
		/// Builds a buff without a template. When a skill is given, _strength becomes that skill's
		/// adjustment instead of the buff's strength. Any positive duration, in hours, or _expires
		/// makes the buff Time-based; SetExpiration then truncates the duration, so 2.7 becomes 2
		/// hours.
		/// </summary>
		public static Buff CreateGenericBuff(BuffType _type, float duration = 0, object _source = null, string _icon = "", float _strength = 0, Stat _skill = Stat.None, bool _expires = false)
		{
			Buff newBuff = new Buff();
			newBuff.buffType = _type;
			newBuff.source = _source;
			newBuff.icon = _icon;
			newBuff.name = _type.ToSpacedString(' ');
		
			if (_skill == Stat.None)
				newBuff.strength = _strength;
			else
				newBuff.AddSkill(_skill, _strength);
		
			if (_expires || duration > 0)
			{
				newBuff.durationType = DurationType.Time;
				newBuff.SetExpiration(duration);
			}
			else
				newBuff.durationType = DurationType.None;
			return newBuff;
		}

		/// <summary>
		/// Hook for subclass defaults; subclass constructors call it before setting their own
		/// fields.
		/// </summary>
		protected virtual void Init(){ }
		
		/// <summary>
		/// Indexer assignment replaces any existing adjustment for the skill, unlike the Add calls
		/// used for templates and loading.
		/// </summary>
		public void AddSkill(Stat skill, float strength)
		{
			skillAdjustments[skill] = strength;
		}

		public void AddPercentageSkillAdjustment(Stat skill, float percentage)
		{
			skillPercentageAdjustments[skill] = percentage;
		}

		/// <summary>
		/// Adds every BuffType value. Because immunities is a list, calling this or AddImmunity
		/// again adds duplicate entries.
		/// </summary>
		public void AddAllImmunities()
		{
			foreach (BuffType type in Enum.GetValues(typeof(BuffType)).Cast<BuffType>())
			{
				AddImmunity(type);
			}
		}

		public void AddImmunity(BuffType buffType)
		{
			immunities.Add(buffType);
		}

		/// <summary>
		/// Uses Add, so a second chance for the same type throws instead of replacing the first.
		/// </summary>
		public void AddResistanceChance(BuffType buffType, float chance)
		{
			resistChances.Add(buffType, chance);
		}

		public void AddSubBuff(BuffType buffType, float strength)
		{
			buffTypes.Add(new BuffData(buffType, strength));
		}

		/// <summary>
		/// The checks run in this order: Expire already called, cancellation, a Time buff at or
		/// past its expiration date, and then any non-None buff whose remaining duration is 0 or
		/// below, which covers Turns and Uses countdowns. A None buff ends only through Expire or
		/// cancellation.
		/// </summary>
		public virtual bool IsExpired()
		{
			if (isExpired)
				return true;
			if (isCancelled)
				return true;
			if(durationType == DurationType.Time && expirationDate <= Game.Instance.Now)
				return true;

			return (durationType != DurationType.None && duration <= 0);
		}

		public virtual bool IsCombatBuff()
		{
			return durationType == DurationType.Turns;
		}
		
		/// <summary>
		/// Schedules the first cycle only when none is set, so a template buff keeps the runNext
		/// from SetInitialBuffValuesFromTemplate and a loaded buff keeps its saved one. Only Time
		/// buffs are offset by one cycle; the others are due at once.
		/// </summary>
		public void OnApply()
		{
			if(runNext == null)
			{
				runNext = Game.Instance.Now;
				if(durationType == DurationType.Time)
					runNext = runNext.AddMinutes((ulong)processCycle);
			}
			StartEffect();
		}

		public virtual void StartEffect(){}

		public virtual string GetOverlayText()
		{
			return "";
		}

		/// <summary>
		/// The flag is set before the event is dispatched, so a handler that calls Expire again
		/// returns immediately. The event is awaited synchronously before the subclass's
		/// ExpireInternal cleanup runs.
		/// </summary>
		public void Expire()
		{
			if (isExpired)
				return;

			isExpired = true;
			EventWorldBuffExpire.Dispatch(this).Wait();
			ExpireInternal();
		}
		
		protected virtual void ExpireInternal() { }

		/// <summary>
		/// Turns buffs are skipped here because TryProcessDurationTurn advances them. The cut-off
		/// is now or the expiration date, whichever is earlier, so no cycle is handled past
		/// expiration.
		/// </summary>
		public void TryRunProcessCycle()
		{
			if (processCycle <= 0 || runNext == null) return;
			if (durationType == DurationType.Turns) return;	//if durations are turns, do not do it against game time

			WorldDate timespanLoop = Game.Instance.Now;
			if (expirationDate != null && expirationDate.pureMinutes < timespanLoop.pureMinutes)
				timespanLoop = expirationDate;
			
			while (runNext <= timespanLoop)
			{
				runNext.AddMinutes((ulong)processCycle);
				EventWorldBuffCycle.Dispatch(this).Wait();
				ProcessInternal();
			}
		}

		/// <summary>
		/// The base behaviour only counts down Uses buffs, one use per process cycle, and
		/// broadcasts that the active buffs changed; IsExpired ends the buff once duration reaches
		/// 0. Overrides keep this by calling base.
		/// </summary>
		protected virtual void ProcessInternal()
		{
			if (durationType == DurationType.Uses)
			{
				duration--;
				Messenger.Broadcast(Events.UpdateActiveBuffs);
			}
		}

		public virtual Damage OnTargetDamage(Damage damage) { return damage; }
		public virtual void OnTargetCastSpellDamage(Spell spell, float damageTotal) { }

		/// <summary>
		/// For Skill buffs the title starts with the strength and the first key of skillAdjustments
		/// in Stat order; strength 3 with Persuasion gives "+3 Persuasion " before the duration
		/// text. Such a buff needs at least one skill adjustment, because ElementAt(0) throws on an
		/// empty dictionary.
		/// </summary>
		public virtual string GetTitle()
		{
			string title = "";
			
			if (buffType == BuffType.Skill)
				title += $"{(strength > 0 ? "+" : "-")}{strength} {skillAdjustments.ElementAt(0).Key} ";
			
			title += TimeUIText.GetAgeInLargestTimeUnit(duration);
			
			return title;
		}

		public virtual string GetAdditionalDescription()
		{
			return "";
		}

		/// <summary>
		/// Takes hours and truncates them: 2.7 gives duration 2 and, when no expiration exists yet,
		/// an expiration two hours from now. A negative value sets duration 0, which IsExpired
		/// reads as expired for any non-None buff. Zero or values below one hour only zero the
		/// duration. An existing expirationDate is kept, so this never moves a running timer.
		/// During loading it logs a warning and changes nothing.
		/// </summary>
		public void SetExpiration(float buffHours)
		{
			if (ApplicationMaster.isLoading)
			{
				DLogger.Error(909, $"For buff {this}, SetExpiration was called during game load. This is a wrong use of this method. Perhaps you are calling it from the constructor? If yes, don't do that.", ErrorSeverity.Warning, ProcessTag.Loading);
				return;
			}

			creationDate = Game.Instance.Now;
			if (buffHours < 0)
			{
				duration = 0;
				DLogger.Error(354, $"{this} couldn't set expiration with {nameof(buffHours)} at value {buffHours}. Moving down to 0; this buff will be immediately removed.", ProcessTag.Buff);
				return;
			}

			duration = (int)buffHours;
			if (duration <= 0)
				return;

			if (durationType == DurationType.None)
				durationType = DurationType.Time;
			
			if (durationType == DurationType.Time && expirationDate == null)
				expirationDate = Game.Instance.Now.AddHours(duration);
		}

		public void SetExpirationImmediate()
		{
			durationType = DurationType.Time;
			SetExpiration(-1); //sets duration to 0 which causes buff expiration
		}

		/// <summary>
		/// Returns false for non-turn or already expired buffs. It decrements before
		/// ProcessInternal, so a 1-turn buff reaches 0 and reads as expired after its first turn.
		/// </summary>
		public bool TryProcessDurationTurn()
		{
			if (durationType == DurationType.Turns && !IsExpired())
			{
				duration--;
				ProcessInternal();
				return true;
			}
			return false;
		}

		public int GetLifetimeInMinutes()
		{
			if (creationDate == null) return 0;
			return (Game.Instance.Now - creationDate).InMinutes;
		}

		/// <summary>
		/// A shallow copy: the dictionaries, lists, context, target and guid are shared with the
		/// original, and no constructor runs, so the copy is not registered with Buffs.
		/// </summary>
		public Buff Clone()
		{
			return (Buff) MemberwiseClone();
		}

		/// <summary>
		/// Compares kind rather than identity: same buffType, name, runtime class and source string
		/// form. Strength, duration and guid are ignored, so two separately created buffs of the
		/// same kind from the same source compare equal.
		/// </summary>
		public static bool operator ==(Buff a, Buff b)
		{
			if (ReferenceEquals(a, b))
				return true;

			if (ReferenceEquals(a, null))
				return false;
			if (ReferenceEquals(b, null))
				return false;

			if (a.buffType != b.buffType) return false;
			if (a.name != b.name) return false;
			if (a.source?.ToString() != b.source?.ToString()) return false;
			if (a.GetType() != b.GetType()) return false;

			return true;
		}

		public static bool operator !=(Buff a, Buff b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is Buff a && this == a; 
		}

		public override int GetHashCode()
		{
			return guid.GetHashCode();
		}

		/// <summary>
		/// Disposes the context that holds the template's triggers and drops references;
		/// GetOwnerContext returns null afterwards.
		/// </summary>
		public void Dispose()
		{
			context.Dispose();
			context = null;
			target = null;
			buffManager = null;
			source = null;
			template = null;
			creationDate = null;
			expirationDate = null;
			runNext = null;
			buffTypes?.Clear();
			characterStatsAdjustments?.Clear();
		}

		/// <summary>
		/// Changes the passed buff in place to count down in turns and returns that same instance.
		/// </summary>
		public static Buff InitializeForCombat(Buff buff, int duration)
		{
			buff.duration = duration;
			buff.durationType = DurationType.Turns;
			return buff;
		}


		/// <summary>
		/// Each call builds a new list; a type can appear in more than one category, as ToHit,
		/// Burrow and Starving do.
		/// </summary>
		public static List<BuffType> GetPositiveBuffs()
		{
			return new List<BuffType>() { BuffType.AirPocket, BuffType.Burrow, BuffType.DamageMultiplier, BuffType.Dodge, BuffType.DodgeMelee, BuffType.DodgeRange, BuffType.FlameShield, BuffType.Float, BuffType.Fly, BuffType.Frenzy, BuffType.Haste, BuffType.Hidden, BuffType.Imbue, BuffType.Insight, BuffType.Inspiration, BuffType.Invisible, BuffType.Light, BuffType.Lit, BuffType.Satisfied, BuffType.Shield, BuffType.ToHit, BuffType.Wellbeing };
		}

		public static List<BuffType> GetNeutralBuffs()
		{
			return new List<BuffType>() { BuffType.Feeding, BuffType.IncomingDamageModifier, BuffType.Resistances, BuffType.Skill, BuffType.Starving, BuffType.ToHit, BuffType.Wet };
		}

		public static List<BuffType> GetNegativeBuffs()
		{
			return new List<BuffType>() { BuffType.AccuracyPenalty, BuffType.Acid, BuffType.AlcoholWithdrawal, BuffType.ArmorReduction, BuffType.Bleed, BuffType.Blinded, BuffType.Burning, BuffType.Burrow, BuffType.Charmed, BuffType.Deafened, BuffType.Diseased, BuffType.Drunk, BuffType.Tangled, BuffType.Exhausted, BuffType.EyeLoss, BuffType.Frozen, BuffType.Grieving, BuffType.Hangover, BuffType.Hungry, BuffType.Incapacitated, BuffType.InternalBleeding, BuffType.Miscast, BuffType.Muted, BuffType.Nausea, BuffType.Overexertion, BuffType.Phased, BuffType.Pinned, BuffType.Poison, BuffType.Polymorphed, BuffType.Prone, BuffType.Scared, BuffType.Shrunk, BuffType.Sleep, BuffType.Slippery, BuffType.Slow, BuffType.Starving, BuffType.Sticky, BuffType.StinkCloud, BuffType.Stuck, BuffType.Suffocating, BuffType.Tangled, BuffType.Unconscious, BuffType.Weak };
		}
		

		#region Save System

		public enum SpawnType
		{
			None,
			Target,
			CombatStart,
		}

		
		/// <summary>
		/// Returns the existing row id when this buff was already saved in the current pass, so
		/// shared references produce one row. Subclasses override this to write their own row type
		/// with the extra fields.
		/// </summary>
		public virtual ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
			BuffDataRow row = new BuffDataRow();
			
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseBuffRow(this);

			return row.id;
		}

		/// <summary>
		/// The loading step after Extract: it turns saved ids into objects. A source that wasn't
		/// ISaveable was kept as the object itself in sourceSimpleObject and is restored from
		/// there.
		/// </summary>
		public virtual void FillReference(BaseDataRow row)
		{
			BuffDataRow BuffRow = (BuffDataRow)row;
			creationDate = GameSaveSystem.GetById(BuffRow.creationDate) as WorldDate;
			expirationDate = GameSaveSystem.GetById(BuffRow.expirationDate) as WorldDate;
			runNext = GameSaveSystem.GetById(BuffRow.runNext) as WorldDate;
			target = GameSaveSystem.GetById(BuffRow.target) as Character;
			buffTypes = new List<BuffData>();
			if (BuffRow.buffTypes != null)
				foreach (ulong bytesID in BuffRow.buffTypes)
				{
					buffTypes.Add(GameSaveSystem.GetById(bytesID) as BuffData);
				}
			
			if(BuffRow.sourceSimpleObject == null)
				source = GameSaveSystem.GetById(BuffRow.source);
			else
				source = BuffRow.sourceSimpleObject;
			
			buffManager = GameSaveSystem.GetById(BuffRow.buffManager) as BuffManager;
		}


		[Serializable]
		public class ParametersBase
		{
			public string name = "BUFF NAME";
			public string icon = "poisoned";
			public int maxInstances = 1;
			public string durationType = "Time";
			public int duration = 3;
		}

		/// <summary>
		/// Flat save form of a buff: enums as ints, referenced objects as row ids with 0 for null,
		/// and each dictionary as parallel key and value lists in matching order.
		/// </summary>
		public class BuffDataRow : BaseDataRow
		{
			public string name;
			public float power;
			public bool isCancelled;
			public int duration;
			public int durationType;
			public int spawnType;
			public int processCycle;
			public int value;
			public bool isEnchantment;
			public int maxInstances;
			public int buffType;
			[DefaultValue(1000)] public int willMax = 1000;
			[DefaultValue(true)] public bool reportUpdates = true;
			public float strength;
			public int stacks;
			public ulong runNext;

			public ulong creationDate;
			public ulong expirationDate;
			public ulong target;
			public ulong source;
			/// <summary>
			/// Holds a source that is not ISaveable, such as the string passed by
			/// BuffAlcoholWithdrawal.
			/// </summary>
			public object sourceSimpleObject;
			public bool showIcon;
			public ulong buffManager;
			public List<ulong> buffTypes = new List<ulong>();

			public List<Stat> skillAdjustmentKeys = new List<Stat>();
			public List<float> skillAdjustmentValues = new List<float>();
			
			public List<Stat> skillPercentageAdjustmentKeys = new List<Stat>();
			public List<float> skillPercentageAdjustmentValues = new List<float>();
			
			public List<Stat> skillExpAdjustmentKeys = new List<Stat>();
			public List<float> skillExpAdjustmentValues = new List<float>();
			
			public List<BuffType> resistChanceKeys = new List<BuffType>();
			public List<float> resistChanceValues = new List<float>();
			
			/// <summary>
			/// Stats are saved by name so Combat.Stats.Find can resolve them again on load.
			/// </summary>
			public List<string> characterStatAdjustmentStatID = new List<string>();
			public List<float> characterStatAdjustmentStatValue = new List<float>();
			
			/// <summary>
			/// Null when the buff had no template; SetBaseBuff applies the template again on load.
			/// </summary>
			public string templateId;

			public BuffDataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(BuffDataRow).ToString();
			}

			/// <summary>
			/// Builds the buff through the normal constructor, so it gets a fresh guid and context;
			/// references are filled in later by FillReference.
			/// </summary>
			public override ISaveable Extract()
			{
				Buff newBuff = new Buff();
				SetBaseBuff(newBuff);
				return newBuff;
			}

			/// <summary>
			/// The template is applied after the adjustment dictionaries are rebuilt. SetTemplate
			/// copies only triggers and display data, so saved adjustments and timing survive, but
			/// name, icon and showIcon are taken from the template, and its immunities are added.
			/// </summary>
			protected virtual void SetBaseBuff(Buff buff)
			{
				buff.name = this.name;
				buff.power = this.power;
				buff.isCancelled = this.isCancelled;
				buff.duration = this.duration;
				buff.durationType = (DurationType)this.durationType;
				buff.spawnType = (Buff.SpawnType)this.spawnType;
				buff.processCycle = this.processCycle;
				buff.value = this.value;
				buff.isEnchantment = this.isEnchantment;
				buff.maxInstances = this.maxInstances;
				buff.buffType = (BuffType)this.buffType;
				buff.willMax = this.willMax;
				buff.reportUpdates = this.reportUpdates;
				buff.strength = this.strength;
				buff.stacks = this.stacks;
				buff.showIcon = this.showIcon;

				buff.skillAdjustments = new SortedDictionary<Stat, float>();
				for (int i = 0; i < skillAdjustmentKeys.Count; i++)
				{
					buff.skillAdjustments.Add(skillAdjustmentKeys[i], skillAdjustmentValues[i]);
				}
				
				buff.skillPercentageAdjustments = new SortedDictionary<Stat, float>();
				for (int i = 0; i < skillPercentageAdjustmentKeys.Count; i++)
				{
					buff.skillPercentageAdjustments.Add(skillPercentageAdjustmentKeys[i], skillPercentageAdjustmentValues[i]);
				}
				
				buff.skillExpAdjustments = new SortedDictionary<Stat, float>();
				for (int i = 0; i < skillExpAdjustmentKeys.Count; i++)
				{
					buff.skillExpAdjustments.Add(skillExpAdjustmentKeys[i], skillExpAdjustmentValues[i]);
				}
				
				buff.resistChances = new Dictionary<BuffType, float>();
				for (int i = 0; i < resistChanceKeys.Count; i++)
				{
					buff.resistChances.Add(resistChanceKeys[i], resistChanceValues[i]);
				}
				
				if(templateId.IsContent()) 
					buff.SetTemplate(templateId).Wait();
				
				for (int i = 0; i < characterStatAdjustmentStatID.Count; i++)
				{
					StatData stat = Combat.Stats.Find(characterStatAdjustmentStatID[i]);
					// Stat names that no longer resolve are dropped without logging, unlike during
					// template loading.
					if(stat != null) 
						buff.characterStatsAdjustments.Add(stat, characterStatAdjustmentStatValue[i]);
				}
			}

			/// <summary>
			/// Mirror of SetBaseBuff; each referenced object is saved through its own CreateDataRow
			/// and stored by its id.
			/// </summary>
			public virtual void SetBaseBuffRow(Buff buff)
			{
				name = buff.name;
				power = buff.power;
				isCancelled = buff.isCancelled;
				duration = buff.duration;
				durationType = (int) buff.durationType;
				spawnType = (int) buff.spawnType;
				processCycle = buff.processCycle;
				value = buff.value;
				isEnchantment = buff.isEnchantment;
				maxInstances = buff.maxInstances;
				buffType = (int) buff.buffType;
				willMax = buff.willMax;
				reportUpdates = buff.reportUpdates;
				strength = buff.strength;
				stacks = buff.stacks;
				templateId = buff.template?.Id;
				showIcon = buff.showIcon;
				
				creationDate = buff.creationDate?.CreateDataRow() ?? 0;
				expirationDate = buff.expirationDate?.CreateDataRow() ?? 0;
				runNext = buff.runNext?.CreateDataRow() ?? 0;
				target = buff.target?.CreateDataRow() ?? 0;

				buffTypes = new List<ulong>();
				if (buff.buffTypes != null)
					foreach (BuffData bytes in buff.buffTypes)
					{
						buffTypes.Add(bytes?.CreateDataRow() ?? 0);
					}
				
				// A source that can save itself gets a row id; anything else is kept as is, and
				// FillReference uses whichever field is set.
				ISaveable sourceSaveable = buff.source as ISaveable;
				if (sourceSaveable != null)
					source = sourceSaveable?.CreateDataRow() ?? 0;
				else
					sourceSimpleObject = buff.source;
				
				buffManager = buff.buffManager?.CreateDataRow() ?? 0;

				// Keys come out of the sorted dictionary in Stat order, and each value is written
				// at the same index so SetBaseBuff can pair them again.
				skillAdjustmentKeys = buff.skillAdjustments.Keys.ToList();
				skillAdjustmentValues = new List<float>();
				for (int i = 0; i < skillAdjustmentKeys.Count; i++)
				{
					skillAdjustmentValues.Add(buff.skillAdjustments[skillAdjustmentKeys[i]]);
				}

				skillPercentageAdjustmentKeys = buff.skillPercentageAdjustments.Keys.ToList();
				skillPercentageAdjustmentValues = new List<float>();
				for (int i = 0; i < skillPercentageAdjustmentKeys.Count; i++)
				{
					skillPercentageAdjustmentValues.Add(buff.skillPercentageAdjustments[skillPercentageAdjustmentKeys[i]]);
				}

				skillExpAdjustmentKeys = buff.skillExpAdjustments.Keys.ToList();
				skillExpAdjustmentValues = new List<float>();
				for (int i = 0; i < skillExpAdjustmentKeys.Count; i++)
				{
					skillExpAdjustmentValues.Add(buff.skillExpAdjustments[skillExpAdjustmentKeys[i]]);
				}

				resistChanceKeys = buff.resistChances.Keys.ToList();
				resistChanceValues = new List<float>();
				for (int i = 0; i < resistChanceKeys.Count; i++)
				{
					resistChanceValues.Add(buff.resistChances[resistChanceKeys[i]]);
				}

				foreach (KeyValuePair<StatData, float> keyValue in buff.characterStatsAdjustments)
				{
					characterStatAdjustmentStatID.Add(keyValue.Key.GetName());
					characterStatAdjustmentStatValue.Add(keyValue.Value);
				}
			}
		}

		#endregion
	}
}
