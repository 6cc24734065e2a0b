/*
 * Keeps the buffs on one character, or on a manager with no character, and decides whether a new
 * buff may join them. AddBuff runs CanAddBuff (own immunities, the zero-duration rule, and each
 * active buff's immunity grants and resist rolls). It then stacks by template, evicts instances
 * over the limit, clears the types the buff lists to remove, appends it and applies it. Most
 * removals go through RemoveBuff, which dispatches the removal event, raises OnRemoveBuff,
 * broadcasts UpdateActiveBuffs, clears the buff's parent context and can dispose it. Saving writes
 * buff ids and immunities; FillReference resolves buffs and character after all rows exist.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.BuffSystem;
using Archmage.Combat;
using Archmage.DataStructure;
using Archmage.GameEvaluates;
using Defiance;
using Defiance.SaveSystem;
using Random = System.Random;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Archmage
{
#pragma warning disable 649
    public class BuffManager : IBuffable, ISaveable
    {
        /// <summary>
        /// Each added buff is parented to this context, and InitializeContextChain sets this
        /// context's own parent.
        /// </summary>
        private Context context;
        public Context GetOwnerContext() => context;
        /// <summary>
        /// Marked async but awaits nothing, so it completes synchronously.
        /// </summary>
        public async Task SetParentContext(Context parentContext) => context.parentContext = parentContext;
        /// <summary>
        /// The manager is linked under the parent first, then each buff is re-linked under this
        /// manager's context in list order.
        /// </summary>
        public async Task InitializeContextChain(Context parentContext) {
            await SetParentContext(parentContext);
            
            foreach(Buff b in buffs) await b.InitializeContextChain(context);
        }

        // Callbacks cannot go through event dispatch because call order is important.
        public event Action<Buff> OnAddBuff;
        /// <summary>
        /// Raised inside RemoveBuff after the removal event dispatch and before the
        /// UpdateActiveBuffs broadcast.
        /// </summary>
        public event Action<Buff> OnRemoveBuff;
        
        /// <summary>
        /// OnDispelBuff and OnHealBuff are raised before RemoveBuff runs, so handlers still find
        /// the buff in buffs.
        /// </summary>
        public event Action<Buff> OnDispelBuff;
        public event Action<Buff> OnHealBuff;
        
        /// <summary>
        /// Stays -1 until set; it is saved and restored unchanged.
        /// </summary>
        public int buffManagerId = -1;
        public Character character;   // This is populated by character object when it creates buff manager;
        
        // The currently active list of buffs.
        public List<Buff> buffs = new List<Buff>();
        /// <summary>
        /// Returns a new copy on every call, so callers can loop over it while buffs changes. Edits
        /// to the copy do not reach buffs.
        /// </summary>
        public List<Buff> ActiveBuffs => buffs.ToList();
        
        // Buff types immune to this character.
        public List<BuffType> immunities = new List<BuffType>();

        /// <summary>
        /// Every manager starts with its own unparented context named after the class.
        /// </summary>
        public BuffManager() { context = new Context(null, nameof(BuffManager)); }

        /// <summary>
        /// Each buff is detached from its target and offered to the other manager with apply
        /// effects off and removeBuffsOnAdd on. Accepted buffs leave this list through List.Remove,
        /// not RemoveBuff, so no removal events fire for them. Immunities are copied across and
        /// then cleared here.
        /// </summary>
        public void TransferBuffsTo(BuffManager to)
        {
            
            // The loop runs over a copy because accepted buffs are removed from buffs inside it.
            foreach (Buff buff in buffs.ToList())
            {
                buff.target = null;
                if (to.AddBuff(buff, false, true)) buffs.Remove(buff);
            }

            foreach (BuffType buffType in immunities) { to.AddBuffImmunity(buffType); }
            // Buffs taken by the other manager are already out of this list; removal here disposes
            // only the buffs it refused.
            RemoveAllBuffs();
            immunities.Clear();
        }
        
        /// <summary>
        /// Matches only the main buffType and ignores the secondary buffTypes entries that
        /// GetActiveBuffs checks. Returns null when nothing matches.
        /// </summary>
        public Buff GetBuffByType(BuffType type) { return ActiveBuffs.Where(x => x.buffType == type).FirstOrDefault(); }
        
        /// <summary>
        /// Matches the template Id, not buff.guid; buffs without a template never match. Returns
        /// null when nothing matches.
        /// </summary>
        public Buff GetBuffByGuid(string guid) { return ActiveBuffs.Where(x=>x.template != null).Where(y=>y.template.Id == guid).FirstOrDefault(); }

        public void HealAllHealableBuffs(int infectedPartLossReductionPercent = 0)
        {
            // Buffs whose template or RemovalMethods is null count as not healable. The array
            // snapshot is needed because HealBuff removes from buffs during the loop.
            Buff[] healableBuffs = buffs.Where(x => x.template?.RemovalMethods?.Contains("Heal") == true).ToList().ToArray();
            foreach (Buff b in healableBuffs)
            {
                HealBuff(b);
            }
        }

        public void DispelAllDispellableBuffs()
        {
            // Collecting first and dispelling second keeps the first loop's cached count valid
            // while DispelBuff shrinks buffs.
            List<Buff> dispellableBuffs = new List<Buff>();
            for (int i = 0, n = buffs.Count; i < n; i++)
            {
                Buff b = buffs[i];
                if (b.template?.RemovalMethods?.Contains("Dispel") == true)
                {
                    dispellableBuffs.Add(b);
                }
            }

            for (int i = 0, n = dispellableBuffs.Count; i < n; i++)
            {
                Buff b = dispellableBuffs[i];
                DispelBuff(b);
            }
        }

        public void HealBuff(Buff buff)
        {
            // Blocks until every listener of the heal event has run, so they finish before
            // OnHealBuff and removal.
            EventCharacterBuffHealed.Dispatch(character, buff).Wait();
            OnHealBuff?.Invoke(buff);
            RemoveBuff(buff);
        }


        public void DispelBuff(Buff buff)
        {
            // Blocks on the dispel event so listeners run before OnDispelBuff and the removal.
            EventCharacterBuffDispelled.Dispatch(character, buff).Wait();
            OnDispelBuff?.Invoke(buff);
            RemoveBuff(buff);
        }

        public static void WriteOutBuffs()
        {
            foreach (Buff buff in Game.Instance.player.buffs.ActiveBuffs)
            {
                // First() throws if a buff has no characterStatsAdjustments entries.
                Debug.Log($"{buff.name} - {buff.characterStatsAdjustments.First().Value}");
            }
        }

        /// <summary>
        /// The hash code tells apart buffs that share a name or guid in the logs.
        /// </summary>
        private static string BuffToLogStr(Buff buff) { return $"Buff {buff.name} (guid:{buff.guid}|type:{buff.buffType}|hash:{buff.GetHashCode()})"; }

        public void RemoveBuff(Buff buff, bool isDisposing = true) {
            // A buff with a guid is removed as the first list entry holding that guid; a buff
            // without one is removed by reference.
            bool removed = false;
            if (!string.IsNullOrEmpty(buff.guid))
            {
                removed = RemoveBuffByBuffGuid(buff.guid);
            }
            else
            {
                removed = buffs.Remove(buff);
            }

            // A failed removal only logs and returns, so a repeated removal fires no events and
            // leaves the context alone.
            if (!removed)
            {
                this.Error($"{BuffToLogStr(buff)} was attempted to be removed from buffmanager {this} but removal did not take place. This could be a duplicate removal. Doing nothing.");
                return;
            }
            
            // Dispatched after the list removal, so listeners already see the buff gone.
            EventCharacterBuffRemoved.Dispatch(character, buff).Wait();
            
            OnRemoveBuff?.Invoke(buff);
            Messenger.Broadcast(Events.UpdateActiveBuffs);


            // Things that we'd consider strange would be if the buff have its context fail to be destroyed.
            DLogger.Assert(buff.GetOwnerContext() != null, () => BuffToLogStr(buff) + " is being removed but it has null Context. Something's wrong!");
            
            // The buff now have the right to die with context when buff manager no longer owns it.
            buff.SetParentContext(null).Wait();

            // When isDisposing is false the buff stays alive, as AddBuff needs for the instances
            // it evicts and RemoveAllBuffs(false) for the buffs it drops.
            if (isDisposing) Buffs.Destroy(buff);
        }

        /// <summary>
        /// Removes only the first entry with this guid and returns true, or returns false when none
        /// matches. It fires no events and does not detach the context.
        /// </summary>
        public bool RemoveBuffByBuffGuid(string guid)
        {
            for (int i = 0; i < buffs.Count(); i++)
            {
                // if the guids match, delete it
                if (buffs[i].guid == guid)
                {
                    buffs.RemoveAt(i);
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Matches by template Id and changes the list directly with no events. Returning right
        /// after Remove keeps the foreach from going on over a changed list.
        /// </summary>
        public void RemoveBuffByTemplateGuid(string guid) {
            foreach (Buff b in buffs)
            {
                if (b.template != null && b.template.Id == guid)
                {
                    buffs.Remove(b);
                    return;
                }
            }
        }
        /// <summary>
        /// Checks template Id, not buff.guid.
        /// </summary>
        public bool HasBuffByGuid(string guid) {
            return buffs.Any(x => x.template != null && x.template.Id == guid);
        }

        public void RemoveBuffByType(BuffType t) {
            // BuffType.Any clears and disposes every buff; any other type expires and removes only
            // the first buff whose main type matches.
            if(t == BuffType.Any) {
                RemoveAllBuffs();
                return;
            }
            Buff b = GetBuffByType(t);
            if (b == null) return;

            b.Expire();
            // Expiring can already remove it: a stat read during Expire (a refund of wellbeing)
            // runs this manager's expiry, which takes out the now expired buff.
            if (buffs.Contains(b))
                RemoveBuff(b);
        }

        public void RemoveAllBuffs(bool isGenuine = true) {
            // Loops over a copy because RemoveBuff shrinks buffs.
            foreach (Buff b in buffs.ToList()) {
                RemoveBuff(b, isGenuine);
            }
        }

        public void RemoveAllBuffs(Predicate<Buff> removePred, bool isGenuine = true)
        {
            // The predicate is tested on the whole list before any removal, so removals cannot
            // disturb the scan.
            List<Buff> removeList = new List<Buff>();
            foreach (Buff b in buffs)
            {
                if (removePred(b))
                {
                    removeList.Add(b);
                }
            }

            removeList.ForEach(b => RemoveBuff(b, isGenuine));
        }

        //for buffs that dont have duration based on turns
        public void ProcessBuffs() {
            // Gives each buff a process cycle over a snapshot, then expires and removes what is
            // now expired, then refreshes the UI. GetUpdateAllActiveBuffs calls this, so
            // CanAddBuff, GetBriefDescription and GetStatPercentageAdjustment all have these
            // effects.
            foreach (var p in buffs.ToList())
                p.TryRunProcessCycle();

            TryExpireBuffs();
            Messenger.Broadcast(Events.UpdateActiveBuffs);
        }

        public string GetTargetName()
        {
            // A manager without a character, such as one held by a battle, is named "the
            // battlefield" in messages.
            if (character != null) return character.FirstName;
            else return "the battlefield";
        }

        /// <summary>
        /// Checks run in this order and the first failure sets output and returns false: own
        /// immunities, an already-expired timed buff, then for each active buff its template's
        /// immunity grants, its immunities list and its resist rolls. ignoreImmunities skips only
        /// the two immunity lists, not template grants or resists. Listing active buffs runs
        /// ProcessBuffs, which can expire buffs before the checks.
        /// </summary>
        public bool CanAddBuff(Buff b, bool canAddZeroDurationBuffs, out string output)
        {
            // Immunity check
            if ((b.ignoreImmunities == false) && (immunities != null) && (immunities.Contains(b.buffType))) {
                output = $"{GetTargetName()} is immune to {Tag.Buff(b.name)}.";
                return false;
            }

            // A timed buff that is already expired, as with zero duration, is refused unless
            // canAddZeroDurationBuffs is set. DurationType.None buffs skip this check.
            if ((b.durationType != DurationType.None) && (b.IsExpired()) && (!canAddZeroDurationBuffs))
            {
                output = $"{GetTargetName()} is unaffected by the weak impact of {Tag.Buff(b.name)}.";
                
                return false;
            }
            foreach (Buff activeBuff in GetUpdateAllActiveBuffs())
            {
                if (activeBuff?.template?.GrantsImmunityToBuffs != null)
                {
                    foreach (string guid in activeBuff.template.GrantsImmunityToBuffs)
                    {
                        if (b.template?.Id == guid)
                        {
                            output = $"{GetTargetName()}'s {Tag.Buff(activeBuff.name)} prevents gaining {Tag.Buff(b.name)}.";
                            return false;
                        }
                    }
                }
                if (!b.ignoreImmunities)
                {
                    foreach (BuffType buffType in activeBuff.immunities)
                    {
                        if (b.buffType == buffType)
                        {
                            output =
                                $"{GetTargetName()}'s {Tag.Buff(activeBuff.name)} prevents gaining {Tag.Buff(b.name)}.";
                            return false;
                        }
                    }
                }

                foreach (BuffType resistableBuffTypes in activeBuff.resistChances.Keys)
                {
                    if (b.buffType == resistableBuffTypes)
                    {
                        float chance = activeBuff.resistChances[resistableBuffTypes];
                        // Every active buff with a chance for this type rolls on its own. With a
                        // chance of 30, a roll of 30 or lower resists.
                        if (utility.d100() <= chance)
                        {
                            output = $"{GetTargetName()}'s {Tag.Buff(activeBuff.name)} resists the {resistableBuffTypes}-based {Tag.Buff(b.name)}.";
                            return false;
                        }
                    }
                }
            }

            output = "Success";
            return true;
        }

        
        /// <summary>
        /// Applies effects and clears the types in the buff's removeBuffsOnAdd list.
        /// </summary>
        public virtual bool AddBuff(Buff b, bool canAddZeroDurationBuffs = false) {
            return AddBuff(b, true, true, canAddZeroDurationBuffs);
        }

        /// <summary>
        /// Same as the overload above, with a stack count for stackable buffs.
        /// </summary>
        public virtual bool AddBuff(Buff b, int stacksToAdd, bool canAddZeroDurationBuffs = false) {
            return AddBuff(b, true, true, canAddZeroDurationBuffs, stacksToAdd);
        }

        //Add a buff object to our buffs list; can either be a buff we created, or 
        //an array of buffTypes specified by a move. This adds a buff to our player
        public bool AddBuff(Buff b, bool doOnApplyEffects, bool removeBuffsOfSameType, bool canAddZeroDurationBuffs = false, int stacksToAdd = 1) {
            // A refusal is only logged; the caller just gets false.
            if (!CanAddBuff(b, canAddZeroDurationBuffs, out string canAddBuffOutput))
            {
                LoggerEx.Log(canAddBuffOutput);
                return false;
            }
                


            // Dependency injection
            b.buffManager = this;
            // The buff is tied to this manager and context before the stacking check, so a buff
            // merged into an existing stack still points here though it never enters the list.
            b.SetParentContext(context).Wait();

            b.target = character;

            // Stacking is keyed on template Id. If a stackable buff's template is already active,
            // stacksToAdd goes onto that buff and the method returns. This skips eviction,
            // OnAddBuff, OnApply and the broadcast. Example: 2 stacks plus stacksToAdd 3 gives 5.
            // The first instance of a template starts at stacksToAdd.
            if (b.template != null) {
                Buff stackTarget = GetBuffByGuid(b.template.Id);
                if (b.isStackable && stackTarget != null) {
                    stackTarget.stacks += stacksToAdd;
                    return true;
                }
                else if (b.isStackable) {
                    b.stacks = stacksToAdd;
                }
            }

            // Same-type means matched by GetActiveBuffs (main or secondary type) and of the same
            // concrete class. A None type on either side excludes it.
            List<Buff> buffsOfTheSameType = GetActiveBuffs(b.buffType).Where(
                other => b.buffType != BuffType.None
                         && other.buffType != BuffType.None
                         && b.GetType() == other.GetType()).ToList();
            // Evicts the earliest in list order until fewer than maxInstances remain; 0 or less
            // means no limit. Example: maxInstances 1 with one same-type buff active evicts it,
            // the list goes empty and the loop ends. Evicted buffs are expired and removed without
            // disposal.
            while (b.maxInstances > 0 && b.maxInstances <= buffsOfTheSameType.Count) {
                buffsOfTheSameType[0].Expire();
                RemoveBuff(buffsOfTheSameType[0], false);
                // Recomputed after each removal so the loop sees the shrinking set.
                buffsOfTheSameType = GetActiveBuffs(b.buffType).Where(
                    other => b.GetType() == other.GetType()).ToList();
            }
            
            // This flag gates removal of the types listed in b.removeBuffsOnAdd.
            if (removeBuffsOfSameType) {
                RemoveBuffsOnAdd(b);
            }

            buffs.Add(b);
            
            // Raised once the buff is in the list and before OnApply.
            OnAddBuff?.Invoke(b);
            
            if (doOnApplyEffects) {
                b.OnApply();
            }

            Messenger.Broadcast(Events.UpdateActiveBuffs);
            return true;
        }
        
        public virtual void AddBuffImmunity(BuffType buffType) {
            // Keeps the list free of duplicates.
            if (immunities.Contains(buffType)) return;
            immunities.Add(buffType);
        }
        
        public virtual void RemoveBuffImmunity(BuffType buffType) {
            // A type not in the list is a no-op.
            if (immunities.Contains(buffType)) {
                immunities.Remove(buffType);
            }
        }

        /// <summary>
        /// For each buffType in the buff passed in's .removeBuffsOnAdd, search this character's active buffs
        /// for any that match the type, and expire/remove them.
        /// </summary>
        /// <param name="buffBeingAdded"></param>
        private void RemoveBuffsOnAdd(Buff buffBeingAdded) {
            // For each listed type, every matching active buff, including ones matched through
            // secondary entries, is expired and then removed and disposed. ToList snapshots the
            // matches before removal.
            foreach (BuffType buffType in buffBeingAdded.removeBuffsOnAdd)
            {
                foreach (Buff b in GetActiveBuffs(buffType).ToList())
                {
                    b.Expire();
                    RemoveBuff(b);
                }
            }
        }

        /// <summary>
        /// True if any active buff has the type as its main type or in its secondary buffTypes
        /// entries.
        /// </summary>
        public bool IsBuffActive(BuffType type) {
            foreach (var b in ActiveBuffs) {
                if (b.buffType == type)
                    return true;

                foreach (var d in b.buffTypes) {
                    if (d.buffType == type)
                        return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Exact match on the display name.
        /// </summary>
        public bool IsBuffActive(string name) {
            foreach (Buff b in ActiveBuffs)
            {
                if (b.name == name) return true;
            }

            return false;
        }
        /// <summary>
        /// Compares the exact runtime type of each buff's source, so a subclass of source does not
        /// match.
        /// </summary>
        public bool IsBuffActive(Type source) {
            foreach (Buff b in ActiveBuffs)
            {
                if (b.source.GetType() == source) return true;
            }
            
            return false;
        }

        /// <summary>
        /// Returns buffs whose main type matches, plus buffs matched through a secondary buffTypes
        /// entry.
        /// </summary>
        public List<Buff> GetActiveBuffs(BuffType type) {
            List<Buff> result = new List<Buff>();
            foreach (Buff b in ActiveBuffs) {
                if (b.buffType == type) {
                    result.Add(b);
                }
                else {
                    foreach (var d in b.buffTypes) {
                        if (d.buffType == type) {
                            // Side effect: a buff matched through a secondary entry has its
                            // strength overwritten with that entry's strength. If several entries
                            // match, the buff is added once per entry and keeps the last strength.
                            b.strength = d.strength;
                            result.Add(b);
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Sums strength over active buffs of class T or its subclasses; 0 when there are none.
        /// </summary>
        public float GetBuffStrength<T>() where T : Buff {
            return ActiveBuffs.OfType<T>().Sum(x => x.strength);
        }

        /// <summary>
        /// Snapshots the expired buffs, then expires and removes each one. isGenuine is passed to
        /// RemoveBuff as isDisposing. Returns how many were removed.
        /// </summary>
        public int TryExpireBuffs(bool isGenuine = true) {
            List<Buff> expireBuffs = buffs.Where(x => x.IsExpired()).ToList();

            int count = expireBuffs.Count();

            for (int i = 0; i < count; i++) {
                try {
                    expireBuffs[i].Expire();
                }
                catch(Exception e) {
                    this.Error(804, $"Exception occurred trying to expire buff {expireBuffs[i]}, so removing it anyway: {e.Message}");
                }
                RemoveBuff(expireBuffs[i], isGenuine);
            }


            return count;
        }

        public int TryExpireBuffs(Predicate<Buff> expirePred, bool isGenuine = true)
        {
            // Only expired buffs that also pass the predicate are handled; the rest is as in the
            // overload above.
            List<Buff> expireBuffs = buffs.Where(x => x.IsExpired() && expirePred(x)).ToList();

            int count = expireBuffs.Count();

            for (int i = 0; i < count; i++) {
                try {
                    expireBuffs[i].Expire();
                }
                catch(Exception e) {
                    this.Error(805, $"Exception occurred trying to expire buff {expireBuffs[i]}, so removing it anyway: {e.Message}");
                }
                RemoveBuff(expireBuffs[i], isGenuine);
            }


            return count;
        }

        /// <summary>
        /// Steps each buff's turn-based duration once, then expires and removes the buffs now
        /// expired, then refreshes the UI.
        /// </summary>
        public void AdvanceBuffsInRoundTime() {
            int count = 0;
            for (int i = 0; i < buffs.Count(); i++)
            {
                count += buffs[i].TryProcessDurationTurn() ? 1 : 0;
            }

            count += TryExpireBuffs();


            Messenger.Broadcast(Events.UpdateActiveBuffs);
        }

        public List<Buff> GetUpdateAllActiveBuffs() {
            // Reading the list processes and expires buffs first, with all the events that brings.
            ProcessBuffs();
            return ActiveBuffs;
        }

        public bool IsGameActionTypeAvailable(string type) {
            foreach (Buff b in buffs) {
                // Any buff whose template lists this action type in BlocksActions blocks it; with
                // no buffs, every type is available.
                if (b.template?.BlocksActions?.Contains(type) == true) {
                    return false;
                }
            }

            return true;
        }



        public string GetBriefDescription() {
            // Processes buffs before describing them; the result is comma-separated and empty when
            // no buffs are left.
            var buffsList = GetUpdateAllActiveBuffs();
            var s = new System.Text.StringBuilder();
            for (int i = 0; i < buffsList.Count; ++i) {
                if (i > 0) {
                    s.Append(", ");
                }
                Buff buff = buffsList[i];

                string buffDesc = BuffUIText.GetBriefBuffDescription(buff);
                s.Append(buffDesc);
            }
            return s.ToString();
        }
        public void GenerateRandomBuffs(Random random, int maxBuffs = 1, int maxDuration = 4, bool isEnchantment = true) {
            // One duration is shared by every generated buff. The count comes from RandomRange(0,
            // maxBuffs), so it can be zero.
            int duration = random.RandomRangeWeighted(1, maxDuration);
            int buffCount = random.RandomRange(0, maxBuffs);
            for (int i = 0; i < buffCount; ++i) {
                // Starts as a generic Skill buff; the chosen case then sets its type and contents.
                Buff b = Buff.CreateGenericBuff(BuffType.Skill, duration); // The method only requires duration
                switch (random.RandomRangeWeighted(0, 4)) {
                    case 0:
                        // Stat bonus or penalty:
                        b.buffType = BuffType.Skill;
                        // A roll of 75 or lower gives a flat bonus of 5 to 50 in steps of 5;
                        // otherwise it is the same-sized penalty.
                        if (utility.d100(random) <= 75) {
                            b.skillAdjustments.Add(random.ChooseOne(Constants.allLearnableSkills),
                                random.RandomRangeWeighted(5, 50, 5));
                        }
                        else {
                            b.skillAdjustments.Add(random.ChooseOne(Constants.allLearnableSkills),
                                -1 * random.RandomRangeWeighted(5, 50, 5));
                        }

                        break;
                    case 1:
                        // Buff resistance:
                        // As a negative buff, you can make it harder for the targeted character to gain a harmful effect.
                        // As a positive buff, you can make it harder for the targeted character to gain a beneficial enchantment.
                        // It’s not a guarantee that the enchantment is resisted; just gives the AI the ability to randomly add the resistance to the character as a stat block.
                        b.buffType = BuffType.Resistances;
                        // A roll of 80 or lower picks a negative buff type to resist, otherwise a
                        // positive one; the chance is 10 to 90.
                        if (utility.d100(random) <= 80) {
                            //80% chance to add a negative bonus
                            b.AddResistanceChance(random.ChooseOne(Buff.GetNegativeBuffs()),
                                random.RandomRangeWeighted(10, 90, 10));
                        }
                        else {
                            b.AddResistanceChance(random.ChooseOne(Buff.GetPositiveBuffs()),
                                random.RandomRangeWeighted(10, 90, 10));
                        }

                        break;
                    case 2:
                        // Buff Dispel. Requires configuration
                        b.buffType = BuffType.Resistances;
                        if (utility.d100(random) <= 80) {
                            //80% chance to add a negative bonus
                            b.removeBuffsOnAdd.Add(random.ChooseOne(Buff.GetNegativeBuffs()));
                        }
                        else {
                            b.removeBuffsOnAdd.Add(random.ChooseOne(Buff.GetPositiveBuffs()));
                        }

                        break;
                    case 3:
                        //Stat bonus or penalty:
                        b.buffType = BuffType.Skill;
                        if (utility.d100(random) <= 75) {
                            // Percentage version of case 0, from 10 to 100 in steps of 10.
                            b.skillPercentageAdjustments.Add(random.ChooseOne(Constants.allLearnableSkills),
                                random.RandomRangeWeighted(10, 100, 10));
                        }
                        else {
                            b.skillPercentageAdjustments.Add(random.ChooseOne(Constants.allLearnableSkills),
                                -1 * random.RandomRangeWeighted(10, 100, 10));
                        }

                        break;
                    case 4: // Buff Immunity
                        b.buffType = BuffType.Resistances;
                        if (utility.d100(random) <= 80) {
                            //80% chance to add a negative bonus
                            b.AddImmunity(random.ChooseOne(Buff.GetNegativeBuffs()));
                        }
                        else {
                            b.AddImmunity(random.ChooseOne(Buff.GetPositiveBuffs()));
                        }

                        break;
                }

                b.isEnchantment = isEnchantment;
                b.icon = "dispel";
                b.showIcon = false;
                // Goes through the normal AddBuff, so immunities or resist rolls can still refuse
                // it.
                AddBuff(b);
            }
        }

        public float GetStatAdjustment(Stat stat) {
            // Resolves the Stat to its StatData before summing.
            var statData = Combat.Stats.Find(stat);
            return GetStatAdjustment(statData);
        }
        /// <summary>
        /// Adds flat characterStatsAdjustments keyed by StatData and skillAdjustments keyed by
        /// Stat. Example: +5 from one buff and -3 from another gives 2. Unlike the percentage sum,
        /// it does not process buffs first.
        /// </summary>
        public float GetStatAdjustment(StatData statData) {
            float result = 0;

            //Get STR, SPD etc adjustments
            foreach (Buff b in ActiveBuffs) {
                if (b.characterStatsAdjustments.ContainsKey(statData)) {
                    result += b.characterStatsAdjustments[statData];
                }
                //Get all the skills adjustment
                if (b.skillAdjustments.ContainsKey(statData.stat)) {
                    result += b.skillAdjustments[statData.stat];
                }
            }
            return result;
        }
        public float GetStatPercentageAdjustment(StatData statData) {
            float result = 0f;
            // Sums skillPercentageAdjustments for this stat after processing buffs. Example: 10
            // and 20 give 30.
            foreach ( Buff b in GetUpdateAllActiveBuffs() ) {
                foreach ( var kvp in b.skillPercentageAdjustments ) {
                    if ( kvp.Key == statData.stat ) {
                        result += kvp.Value;
                    }
                }
            }
            return result;
        }

        public void AddPermanentStatAdjustment(Stat stat, float value) {
            Buff buff = Buff.CreateGenericBuff(BuffType.Stat, 0);
            buff.name = stat.ToSpacedString();
            buff.durationType = DurationType.None;
            buff.skillAdjustments.Add(stat, value);
            buff.showIcon = false;
            // int.MaxValue keeps the instance limit in AddBuff from ever evicting an earlier
            // adjustment, so many can coexist.
            buff.maxInstances = int.MaxValue;
            buff.icon = "book7";
            buff.reportUpdates = false;
            AddBuff(buff);
        }

        /// <summary>
        /// Enchantments and non-enchantments split on isEnchantment; both return new lists.
        /// </summary>
        public List<Buff> GetNonEnchantments() => ActiveBuffs.Where(buff => !buff.isEnchantment).ToList();

        public List<Buff> GetEnchantments() => ActiveBuffs.Where(buff => buff.isEnchantment).ToList();

        public List<Buff> GetAllCurableBuffs()
        {
            // Uses the same "Heal" test as HealAllHealableBuffs but heals nothing.
            return buffs.Where(x => (x.template?.RemovalMethods?.Contains("Heal") ?? false)).ToList();
        }

        public void ReceiveMinorInjury() {
            // A random minor injury goes through the normal AddBuff checks.
            Buff b = Buffs.GetRandomOfCategory(BuffCategory.MinorInjury);
            AddBuff(b);
        }

        public int GetBuffValues() {
            int result = 0;
            foreach (Buff b in ActiveBuffs) {
                // A timed buff counts value times duration and any other buff value times 100. Add
                // each flat point at the stat's value, each percentage point at half that, 20 per
                // immunity and one fifth of each resist chance, each term cut to an int. Example:
                // an untimed buff with value 3 and one immunity scores 320.
                result += b.durationType == DurationType.Time ? b.value * b.duration : b.value * 100;
                foreach (var kvp in b.skillAdjustments) {
                    result += (int)(kvp.Value * Economy.ValueOfStat(kvp.Key));
                }
                foreach (var kvp in b.skillPercentageAdjustments) {
                    result += (int)(kvp.Value / 2f * Economy.ValueOfStat(kvp.Key));
                }
                foreach (var immunity in b.immunities) {
                    result += 20; //Guess since we don't know what those are.
                }
                foreach (var kvp in b.resistChances) {
                    result += (int)(kvp.Value * 0.2f); //Guess
                }
            }
            return result;
        }
        
        /// <summary>
        /// Adds a list of buff objects to an object. That object can either be a character or a battle (environment) which holds a buff manager
        /// </summary>
        /// <param name="buffs"></param>
        /// <param name="target"></param>
        public static void SpawnBuffsOn(List<Buff> buffs, object target) {
            // Each buff is cloned, so the originals stay untouched. Each clone is made permanent
            // (DurationType.None, duration 0), visible and untargeted before it is added. Targets
            // that are neither Character nor BuffManager get nothing.
            foreach (Buff b in buffs) {
                Buff clone = b.Clone();
                clone.spawnType = Buff.SpawnType.None;
                clone.durationType = DurationType.None;
                clone.duration = 0;
                clone.showIcon = true;
                clone.target = null;
                if (target is Character) {
                    (target as Character).AddBuff(clone);
                }
                else if (target is BuffManager) {
                    (target as BuffManager).AddBuff(clone);
                }
            }
        }

        public virtual ulong CreateDataRow()
        {
            // Returns the earlier row id for a manager already written.
            if(GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            DataRow dataRow = new DataRow();
            // The row is registered with SaveRow before the buffs and character are written.
            GameSaveSystem.SaveRow(dataRow, this);

            // Buffs are written as save ids; the character is saved through its own CreateDataRow,
            // or 0 when there is none.
            GameSaveSystemExtensions.ToID(dataRow.buffIDs, buffs);
            foreach (BuffType buffType in immunities) dataRow.immunities.Add((int) buffType);
            dataRow.character = character?.CreateDataRow() ?? 0;
            dataRow.buffManagerId = buffManagerId;

            return dataRow.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            // Runs after Extract; immunities and buffManagerId come from Extract, while buffs and
            // character are resolved here by save id.
            DataRow dataRow = (DataRow) row;
            buffs = new List<Buff>();
            if (dataRow.buffIDs != null)
            {
                foreach (ulong buffId in dataRow.buffIDs)
                {
                    Buff buff = GameSaveSystem.GetById(buffId) as Buff;
                    // A buff id that resolves to nothing is logged and skipped, so the rest still
                    // load.
                    if (buff != null) buffs.Add(buff);
                    else DLogger.Error("Buff not found with save id" + buffId, ErrorSeverity.Low);
                }
            }

            character = GameSaveSystem.GetById(dataRow.character) as Character;
        }

        public class DataRow : BaseDataRow
        {
            public ulong character;
            public int buffManagerId;
            public List<ulong> buffIDs = new List<ulong>();
            public List<int> immunities = new List<int>();

            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BuffManager.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The new manager has its own fresh context; its buffs and character stay unset
                // until FillReference.
                BuffManager buffManager = new BuffManager();
                buffManager.immunities = new List<BuffType>();
                foreach (int immunity in immunities) buffManager.immunities.Add((BuffType) immunity);
                buffManager.buffManagerId = buffManagerId;
                return buffManager;
            }
        }
    }
#pragma warning restore 649
}
