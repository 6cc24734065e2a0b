/*
 * Models a recurring obligation in which one character (from) owes gold to another (to) at a
 * location, and each payment is split across a list of target inventories by percentage. Start
 * links the commitment into both characters' commitment lists and has the subclass set the first
 * due date. TryMeetingCommitment then works through each due date up to a given date and calls the
 * subclass's TryMeetingCommitmentInternal for each one. It turns that result into success or
 * failure, which records an interaction on the recipient with a random amount and ends the
 * commitment. The nested AbstractDataRow stores references as save ids, and FillReference turns
 * them back into objects on load.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public abstract class Commitment : Defiance.SaveSystem.ISaveable
    {
        public Character from;
        public Character to;
        public Location at;
        /// <summary>
        /// StartDate and EndedDate stay null until Start and End set them, and IsStarted and
        /// IsEnded test exactly that.
        /// </summary>
        public WorldDate StartDate { get; private set; }
        public WorldDate EndedDate { get; private set; }
        public WorldDate nextProcessDate;

        public bool IsStarted => StartDate != null;
        public bool IsEnded => EndedDate != null;

        /// <summary>
        /// Stays Inactive, the enum's first value, until Start sets it to Active. Only OnFailure
        /// and OnSuccess set Failed or Succeeded; End leaves state unchanged.
        /// </summary>
        public State state;

        [Design]
        public Commitment.Type type;

        /// <summary>
        /// Pairs each inventory with its percentage share; Start's default is 100, and
        /// AddTargetInventory keeps the total unchanged. Entry 0 is the primary inventory: it
        /// receives the whole payment and passes the other shares on, so its own percentage is
        /// never read when paying.
        /// </summary>
        public List<Tuple<Inventory, float>> targetInventoryShares = new List<Tuple<Inventory, float>>();

        [Design]
        public string name = "";

        [Design] private Range relationalImpactOnFailure = new Range(-20, -10);
        [Design] private Range relationalImpactOnSuccess = new Range(10, 20);

        /// <summary>
        /// Init is called from the base constructor, so it runs before any subclass constructor
        /// body. A subclass Init therefore cannot use values that those bodies assign, such as
        /// CommitmentFollower's monthlyCost.
        /// </summary>
        public Commitment()
        {
            Init();
        }

        //Starts the commitment and adds it to the from and to characters
        public void Start(Character from, Character to, Location at, List<Tuple<Inventory, float>> targetInventoryShares = null)
        {
            this.from = from;
            this.to = to;
            this.at = at;
            // With no shares given, the recipient's own inventory gets the full 100. A list that
            // is passed in is kept by reference, not copied, so later changes the caller makes
            // show up here.
            if (targetInventoryShares == null)
            {
                this.targetInventoryShares.Add(new Tuple<Inventory, float>(to.inventory, 100f));
            }
            else
            {
                this.targetInventoryShares = targetInventoryShares;
            }
            // StartDate must be set before SetInitialProcessDate, because each shown subclass
            // builds the first due date from it.
            StartDate = Game.Instance.Now;
            state = Commitment.State.Active;
            from.commitments.Add(this);
            to.commitments.Add(this);
            SetInitialProcessDate();
            StartInternal();
        }

        //Removes the commitment from the from and to characters and marks it as ended.
        public void End()
        {
            // Repeated calls do nothing. This matters because a subclass may call End inside
            // TryMeetingCommitmentInternal, and OnSuccess or OnFailure then calls it again.
            if (EndedDate != null)
            {
                return;
            }
            from.commitments.Remove(this);
            to.commitments.Remove(this);
            EndedDate = Game.Instance.Now;
            EndInternal();
        }

        public virtual int GetGoldAmountDueOnNextProcessDate()
        {
            return 0;
        }

        protected string GetFrequencyText()
        {
            return "MONTHLY";
        }

        protected virtual void StartInternal()
        {}

        protected virtual void EndInternal()
        {}

        //Processes the commitment for every process date up to the given date.
        //Ends the commitment if it can no longer be processed.
        public bool TryMeetingCommitment(WorldDate toWorldDate)
        {
            // When the commitment cannot run (not started, already ended, or either party dead),
            // it is ended without OnFailure or OnSuccess, so state and relations are untouched.
            // Both paths return true; the outcome shows in IsEnded and state.
            if (!CanProcess())
            {
                End();
                return true;
            }

            // Repeats ProcessCommitment while the due date is at or before toWorldDate and nothing
            // has ended the commitment. Each pass either advances nextProcessDate or ends the
            // commitment, and ProcessCommitment ends it when the date stalls.
            Defiance.utility.While(() => { return nextProcessDate <= toWorldDate && !IsEnded; }, ProcessCommitment, 3000, null);

            return true;
        }
        //Processes one process date, then checks whether the next date moved forward.
        //If it was ended or did not move forward, the commitment is treated as met.
        private void ProcessCommitment()
        {
            // Copies the date because subclasses advance nextProcessDate in place (AddMonths with
            // its result unused). The copy keeps the processed date for the comparison below.
            WorldDate onWorldDate = new WorldDate(nextProcessDate);
            if (!TryMeetingCommitmentInternal(onWorldDate))
            {
                OnFailure();
            }
            else
            {
                // A subclass that ends the commitment while meeting it, as a paid-off debt does,
                // counts as a success.
                if (IsEnded)
                {
                    OnSuccess();
                }
                else
                {
                    // The subclass reported success but did not advance the date. Rather than
                    // process the same date forever, this logs an error and closes the commitment
                    // as a success.
                    if (nextProcessDate <= onWorldDate)
                    {
                        DLogger.Error(558, "Process date did not move into the future for Commitment " + ToString(), ProcessTag.Realm);
                        OnSuccess();
                    }
                }
            }
        }


        private void OnFailure()
        {
            // Draws a value from relationalImpactOnFailure (-20 to -10 by default) and passes it
            // to the recipient's Interact with the payer before ending. OnSuccess does the same
            // with the positive range.
            int amount = relationalImpactOnFailure.GetRandomInt(utility.random);
            to.Interact(MemoryType.Commitment, "Could not pay", from, amount);
            state = Commitment.State.Failed;
            End();
        }

        private void OnSuccess()
        {
            int amount = relationalImpactOnSuccess.GetRandomInt(utility.random);
            to.Interact(MemoryType.Commitment, "Paid", from, amount);
            state = Commitment.State.Succeeded;
            End();
        }

        public virtual bool CanProcess()
        {
            if (!IsStarted)
            {
                DLogger.Error(559, "Tried to process an uninitalized commitment: " + ToString(), ProcessTag.Realm);
                return false;
            }
            // A destroyed location's inventory loses its share before the other checks, even when
            // the method then returns false. RemoveTargetInventory moves that share to the first
            // remaining entry.
            if (at.isDestroyed && targetInventoryShares.Exists((x) => { return x.Item1 == at.inventory; }))
            {
                RemoveTargetInventory(at.inventory);
            }
            if (IsEnded)
            {
                return false;
            }
            if (!to.IsAlive)
            {
                return false;
            }
            if (!from.IsAlive)
            {
                return false;
            }
            return true;
        }

        private Tuple<Inventory, float> GetTargetInventory(Inventory inventory)
        {
            return targetInventoryShares.Find((x) => { return x.Item1 == inventory; });
        }

        public void SetTargetInventories(List<Tuple<Inventory, float>> inventories)
        {
            targetInventoryShares = inventories;
        }

        /// <summary>
        /// Takes the new percentage evenly from the existing shares, so a total of 100 stays 100.
        /// Example: with shares 70 and 30, adding 20 takes 10 from each, giving 60, 20 and the new
        /// 20. On an empty list nothing is taken, and the new entry keeps its percentage as given.
        /// </summary>
        public void AddTargetInventory(Inventory inventory, float percentage)
        {
            if (targetInventoryShares == null)
            {
                targetInventoryShares = new List<Tuple<Inventory, float>>();
            }
            int targetInventories = targetInventoryShares.Count;
            if (targetInventories > 0)
            {
                float amountToBuildFrom = percentage / targetInventories;
                for (int i = targetInventoryShares.Count - 1; i >= 0; i--)
                {
                    var targetInventory = targetInventoryShares[i];
                    targetInventoryShares[i] = new Tuple<Inventory, float>(targetInventory.Item1, targetInventory.Item2 - amountToBuildFrom);
                }
            }
            targetInventoryShares.Add(new Tuple<Inventory, float>(inventory, percentage));
        }


        public void RemoveTargetInventory(Inventory inventory)
        {
            // The inventory must be among the shares; otherwise List.Find returns null and reading
            // Item2 throws a NullReferenceException.
            var targetShare = GetTargetInventory(inventory);
            var amount = targetShare.Item2;
            targetInventoryShares.Remove(targetShare);
            // When the last share is removed, the recipient's inventory is added at 0 and then
            // gets the whole removed amount below. Example: a single share of 100 at a destroyed
            // location becomes the recipient's inventory at 100. Otherwise entry 0 absorbs the
            // amount: with shares 70 and 30, removing the 30 leaves 100.
            if (targetInventoryShares.Count == 0)
            {
                AddTargetInventory(to.inventory, 0);
            }
            targetInventoryShares[0] = new Tuple<Inventory, float>(targetInventoryShares[0].Item1, targetInventoryShares[0].Item2 + amount);
        }

        public bool PayToTargetInventories(int totalAmount, Inventory inventoryOverride = null)
        {
            // The payer pays the full amount into the primary inventory, which then passes each
            // later share on. Example: 100 gold with shares 70 and 30 sends 30 on and keeps 70.
            // The result only reports whether the first payment worked; when it fails, no share
            // is passed on.
            var primaryInventory = targetInventoryShares[0].Item1;
            bool pay;
            if (inventoryOverride == null)
            {
                pay = from.TryPayGoldFromTreasuriesTo(totalAmount, primaryInventory);
            }
            else
            {
                pay = inventoryOverride.PayGold(totalAmount, primaryInventory);
            }
            if (!pay)
            {
                return false;
            }
            // Starts at 1 because entry 0 is the primary inventory itself. The int cast drops
            // fractions, so the fractional gold of each share stays in the primary.
            for (int i = 1; i < targetInventoryShares.Count; i++)
            {
                var targetInventory = targetInventoryShares[i];
                int amount = (int)(totalAmount * targetInventory.Item2.ToPercent());
                var payTo = targetInventory.Item1;
                primaryInventory.PayGold(amount, payTo);
            }
            return pay;
        }

        public virtual void TryInherit(Character original, Character heir)
        {
            End();
        }

        public override string ToString()
        {
            if (to != null)
            {
                return name + " " + Tag.Gold(GetGoldAmountDueOnNextProcessDate()) + " to " + to.FirstName + " " + GetFrequencyText();
            }
            else
            {
                return string.Format("{0}: {1:N0} {2}", name, Tag.Gold(GetGoldAmountDueOnNextProcessDate()), GetFrequencyText());
            }
        }

        /// <summary>
        /// Rebuilds the references from saved ids, appending to the empty list created by the field
        /// initializer. State is restored separately by the row's SetBaseCommitment during Extract.
        /// </summary>
        public virtual void FillReference(Defiance.SaveSystem.BaseDataRow row)
        {
            AbstractDataRow commitmentRow = row as AbstractDataRow;
            foreach (var targetShare in commitmentRow.targetInventoryShares)
            {
                Inventory inventory = GameSaveSystem.GetById(targetShare.Item1) as Inventory;
                targetInventoryShares.Add(new Tuple<Inventory, float>(inventory, targetShare.Item2));
            }
            from = GameSaveSystem.GetById(commitmentRow.from) as Character;
            to = GameSaveSystem.GetById(commitmentRow.to) as Character;
            at = GameSaveSystem.GetById(commitmentRow.at) as Location;
            StartDate = GameSaveSystem.GetById(commitmentRow.StartDate) as WorldDate;
            EndedDate = GameSaveSystem.GetById(commitmentRow.EndedDate) as WorldDate;
            nextProcessDate = GameSaveSystem.GetById(commitmentRow.nextProcessDate) as WorldDate;
        }

        public abstract ulong CreateDataRow();

        //Returns true if the commitment was met on the given date.
        //Implementations either move the next process date forward or end the commitment.
        protected abstract bool TryMeetingCommitmentInternal(WorldDate onWorldDate);

        /// <summary>
        /// Pays the amount due into the target inventories, as a follower fee is paid, and moves the due date on by
        /// the given months when it is paid, so the base loop continues.
        /// </summary>
        protected bool PayMonthlyToTargetInventories(int months = 1)
        {
            var amountOwed = GetGoldAmountDueOnNextProcessDate();

            var paid = PayToTargetInventories(amountOwed);

            if (paid)
            {
                if (from is Player)
                {
                    LoggerEx.Log("Expense of " + Tag.Gold(amountOwed) + " for " + name + " paid successfully.");
                }
                nextProcessDate.AddMonths(months);
            }
            else if (from is Player)
            {
                LoggerEx.Log("You could not pay " + to.NameEx + " " + Tag.Gold(amountOwed) + " for " + name + ".");
            }

            return paid;
        }

        /// <summary>
        /// Called once when the commitment starts to set the first process date.  Later dates are moved by TryMeetingCommitmentInternal.
        /// </summary>
        public abstract void SetInitialProcessDate();
        public abstract void Init();

        /// <summary>
        /// Saves each reference as the id returned by that object's CreateDataRow, or 0 for a null
        /// reference. Subclass rows extend both methods and call base first.
        /// </summary>
        public abstract class AbstractDataRow : Defiance.SaveSystem.BaseDataRow
        {
            public AbstractDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(AbstractDataRow).ToString();
            }
            public ulong from, to, at;
            public ulong StartDate, EndedDate, nextProcessDate;
            public int state;
            public List<Tuple<ulong, float>> targetInventoryShares = new List<Tuple<ulong, float>>();

            public virtual void SetBaseCommitmentRow(Commitment commitment)
            {
                foreach (var targetShare in commitment.targetInventoryShares)
                {
                    // Calling CreateDataRow on each referenced object also saves that object, so
                    // inventories, characters, the location and the dates are saved with the
                    // commitment.
                    var inventoryId = targetShare.Item1?.CreateDataRow() ?? 0;
                    targetInventoryShares.Add(new Tuple<ulong, float>(inventoryId, targetShare.Item2));
                }
                this.from = commitment.from?.CreateDataRow() ?? 0;
                this.to = commitment.to?.CreateDataRow() ?? 0;
                this.at = commitment.at?.CreateDataRow() ?? 0;
                this.StartDate = commitment.StartDate?.CreateDataRow() ?? 0;
                this.EndedDate = commitment.EndedDate?.CreateDataRow() ?? 0;
                this.nextProcessDate = commitment.nextProcessDate?.CreateDataRow() ?? 0;
                // State is stored as its int value, so reordering or inserting State members would
                // change what saved numbers mean on load.
                this.state = (int)commitment.state;
            }

            public virtual void SetBaseCommitment(Commitment commitment)
            {
                // Only state is restored here. Name and type are not in the row; they come back
                // from Init when Extract constructs the commitment.
                commitment.state = (Commitment.State)state;
            }
        }

        public enum Type
        {
            MaintenanceAndRepair,
            MageTowerMaintenance,
            Property,
            Taxes,
            Hirelings,
            Debt,
            Follower,
        }

        public enum State
        {
            Inactive, Active, Failed, Succeeded
        }
    }
}
