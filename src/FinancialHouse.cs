/*
 * Runs a town lending house that lends its own gold to nobles and the player as debt commitments.
 * When the player owns it, it also lets them move gold in and out and grant extensions.
 * StartLoanWith is the single path for every new loan: it pays gold out of the building's
 * inventory and starts a CommitmentDebt whose repayments are split between the building and its
 * owner. Both the borrowing limit and the interest rate come from the current worker's favor
 * towards the borrower. RefreshTradeMenuInternal builds menu options whose closures later call the
 * private loan, payback, extension, deposit and withdraw methods. Existing loans are found by
 * searching the owner's commitments rather than by storing them here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage
{
    public class FinancialHouse : Building
    {
        /// <summary>
        /// Saved as its own WorldDate row through BuildingDataRow and restored in FillReference; a
        /// null value is written as id 0.
        /// </summary>
        WorldDate lastAttemptedLoan;

        /// <summary>
        /// Share of each repayment sent to the building's inventory; paired with the owner share
        /// below, the two add up to 100.
        /// </summary>
        [Design]
        private float buildingIncomePercentage = 25;
        [Design]
        private float ownerIncomePercentage = 75;
        /// <summary>
        /// The rate steps a computed interest value is rounded onto by RoundToNearest in
        /// GetInterestAmount.
        /// </summary>
        [Design]
        private float[] interestAmounts = new float[] { 5, 10, 15, 20 };
        /// <summary>
        /// Loan sizes offered to the player and drawn from for NPC loans; CanPlayerTradeHere treats
        /// the first entry as the smallest loan, so the list must stay in ascending order.
        /// </summary>
        [Design]
        private int[] borrowableAmounts = new int[] {5000, 10000, 25000, 50000, 100_000, 200_000};

        [Design]
        private int startingGold = 250_000;
        /// <summary>
        /// Player loans run this many months, NPC loans use lendingContractMonthDuration instead,
        /// and each extension adds loanExtensionMonthDuration.
        /// </summary>
        [Design]
        private int loanStartingMonthDuration = 12;
        [Design]
        private int loanExtensionMonthDuration = 6;
        [Design]
        private int lendingContractMonthDuration = 24;
        /// <summary>
        /// Chance passed to Roll once per elapsed month to decide whether an NPC loan is attempted.
        /// </summary>
        [Design]
        private int oddsOfNPCLoan = 20;

        /// <summary>
        /// Each amount becomes one deposit button and one withdraw button on the owner's
        /// administration menu.
        /// </summary>
        [Design]
        private int[] ownerTransactionAmounts = new int[] {10, 20, 50, 100, 1000, 10_000};

        /// <summary>
        /// Persuasion difficulty is this base plus the adjustment below times prior extensions; for
        /// example, a loan already extended twice needs 20 + 2 × 20 = 60.
        /// </summary>
        [Design]
        private float getExtensionBaseDifficulty = 20;
        [Design]
        private float getExtensionDifficultyAdjustmentPerPriorExtension = 20;
        /// <summary>
        /// Interest starts here and drops by the worker's favor before rounding onto
        /// interestAmounts.
        /// </summary>
        [Design]
        private float defaultInterestAmount = 20;
        /// <summary>
        /// Size of the fixed partial-payment button shown to a player in debt.
        /// </summary>
        [Design]
        private int playerPayBackAmount = 1000;

        /// <summary>
        /// Sets fixed building data: one per town, only in a small city or larger with a prosperous
        /// economy, staffed by a moneylender.
        /// </summary>
        public FinancialHouse()
        {
            buildingCategory = BuildingCategory.Service;
            buildingType = BuildingType.FinancialHouse;
            menuPrompt = "Financial House";
            name = "Financial House";
            buildingCost = 500000;
            onlyOnePerTown = true;
            helpText = "Lends out money to merchants, nobility, kings, and perhaps you too.";
            flavorText = "The fleeting illusion of actual wealth without the effort.";
            canVisit = true;
            baseBackground = "Textures/Scene/FinancialHouse";
            minimumTownSize = TownSize.SmallCity;
            minimumEconomy = EconomyState.Prosperous;
            buildingAudioData.audioID = "AMB_Town_FinancialHouse_Med";
            needs.Add(ItemTag.Paper);
            OwnerJobType = JobType.Moneylender;
        }
        /// <summary>
        /// Adds one rule to the base checks: the location must be a Town, because
        /// StartGeneratedNPCLoan draws borrowers from the town's nobles.
        /// </summary>
        public override bool RequirementsMet(Location proposedLocation)
        {
            if(!base.RequirementsMet(proposedLocation))
            {
                return false;
            }
            if(!(proposedLocation is Town))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Seeds the lending pool; every loan and withdrawal later draws on this gold.
        /// </summary>
        public override void InitializeInventory(Inventory inventory)
        {
            base.InitializeInventory(inventory);
            inventory.SetGold(startingGold);
        }

        /// <summary>
        /// Catches up on NPC lending for the time since the last visit by attempting once per whole
        /// elapsed month, so under a month attempts nothing.
        /// </summary>
        protected override void OnPlayerVisitInternal(System.Random random, WorldDateDifference time)
        {
            for (int i = 0; i < time.InMonths; i++)
            {
                AttemptLoan(random);
            }
        }

        public void AttemptLoan(System.Random random)
        {
            if (oddsOfNPCLoan.Roll(random))
            {
                StartGeneratedNPCLoan(random);
            }
        }
        /// <summary>
        /// A successful roll can still produce no loan. That happens when there is no owner, when
        /// no loan tier fits the building's gold, or when StartLoanWith rejects the pick for
        /// exceeding the borrower's limit.
        /// </summary>
        void StartGeneratedNPCLoan(System.Random random)
        {
            if (Owner == null) { return; }
            Character borrower = town.GetRandomNoble(random);

            // Works on a copy so RemoveAll does not shrink the design array itself.
            List<int> availableAmounts = borrowableAmounts.ToList();
            // Keeps only tiers the building can fund; for example, with 30,000 gold the choices
            // are 5,000, 10,000 and 25,000.
            availableAmounts.RemoveAll(x => x > inventory.Gold);

            if (availableAmounts.Count == 0)
            {
                return;
            }

            int amountToBorrow = availableAmounts.ChooseOne(random);

            float interestRate = GetInterestAmount(borrower);

            StartLoanWith(borrower, amountToBorrow, lendingContractMonthDuration, interestRate);
        }

        public override void OnBuilt()
        {
            base.OnBuilt();
            // The moneylender job added here is the worker whose favor GetCurrentWorker-based
            // limits and rates rely on.
            AddJob(new JobMoneylender());
        }

        /// <summary>
        /// Limit is the borrower's net worth scaled by the worker's favor, truncated to int; for
        /// example, net worth 40,000 with favor 2 gives 80,000.
        /// </summary>
        int GetMaxAmountCharacterCouldBorrow(Character borrower)
        {
            Character moneyLender = GetCurrentWorker();
            return (int)(borrower.GetNetWorthInGold() * moneyLender.GetFavorTowards(borrower));
        }
        /// <summary>
        /// For example, with the default of 20 and a favor of 6, the raw value 14 is passed to
        /// RoundToNearest with the rate list.
        /// </summary>
        float GetInterestAmount(Character borrower)
        {
            Character moneyLender = GetCurrentWorker();
            float favor = moneyLender.GetFavorTowards(borrower);
            return (defaultInterestAmount - favor).RoundToNearest(interestAmounts);
        }
        /// <summary>
        /// Used for both NPC and player loans. The two funding errors are logged, but a request
        /// over the borrower's limit is dropped silently. Gold is paid to the borrower before the
        /// debt starts, and only a player borrower is sent back to the start menu.
        /// </summary>
        void StartLoanWith(Character borrower, int amount, int monthDuration, float interestRate)
        {
            if(borrower is Player) { Player.Log($"Player is taking a loan for {amount} from a Financial House"); }
            if (amount <= 0)
            {
                DLogger.Error(365, $"Tried to borrow {amount} Gold from a Financial House. Amount must be 1 or greater.", ProcessTag.Financial);
                return;
            }
            if(inventory.Gold < amount)
            {
                DLogger.Error(366, $"Tried to borrow {amount} Gold from a Financial House when Financial House only had {inventory.Gold} available.", ProcessTag.Financial);
                return;
            }
            if(GetMaxAmountCharacterCouldBorrow(borrower) < amount) { return; }
            CommitmentDebt debtCommitment = new CommitmentDebt();
            debtCommitment.principle = amount;
            debtCommitment.interestRate = interestRate;
            debtCommitment.initialMonthDuration = monthDuration;
            inventory.PayGold(amount, borrower);
            // Repayments go to two inventories: the building receives buildingIncomePercentage and
            // the owner receives ownerIncomePercentage.
            debtCommitment.Start(borrower, Owner, this, new List<Tuple<Inventory, float>>() {new Tuple<Inventory, float>(inventory, buildingIncomePercentage), new Tuple<Inventory, float>(Owner.inventory, ownerIncomePercentage)});
            if(!(borrower is Player)) { return; }
            ShowStartMenu();
        }
        /// <summary>
        /// A failed persuasion check marks the loan not extendible, so the next request is refused
        /// outright with no roll. A success adds loanExtensionMonthDuration months and leaves the
        /// loan eligible for further tries at higher difficulty.
        /// </summary>
        void TryGetExtension(Character borrower)
        {
            Player.Log("Player is attempting to get an extension on a loan from a Financial House");
            CommitmentDebt debtCommitment = GetLoanInfo(borrower);
            if (debtCommitment == null)
            {
                DLogger.Error(25, $"Character tried to get an extension when they didn't have a loan.", ProcessTag.Financial);
                return;
            }
            if (!debtCommitment.isExtendible)
            {
                if(!(borrower is Player)) { return; }
                SystemConversation.SetPrimaryConversationText($"You are not eligible for an extension. Do not ask again.", true);
                return;
            }
            float difficulty = getExtensionBaseDifficulty + debtCommitment.extensions * getExtensionDifficultyAdjustmentPerPriorExtension;
            if (borrower.SkillCheck(Stat.Persuasion, difficulty, 0).Success)
            {
                debtCommitment.AddExtension(loanExtensionMonthDuration);
                return;
            }
            else
            {
                debtCommitment.isExtendible = false;
                if (!(borrower is Player)) { return; }
                SystemConversation.SetPrimaryConversationText($"Denied. Surely you can make the agreed-upon payment?", true);
                return;
            }
        }
        /// <summary>
        /// TryPayDown draws from the borrower's inventory. The player is then either thanked and
        /// returned to the start menu when nothing is owed, or shown the remaining balance and the
        /// menu is refreshed.
        /// </summary>
        void PaybackLoan(Character borrower, int amount)
        {
            if(borrower is Player) { Player.Log($"Player is paying back {amount} on a loan from a Financial House"); }
            CommitmentDebt debtCommitment = GetLoanInfo(borrower);
            debtCommitment.TryPayDown(amount, borrower.inventory);
            if(debtCommitment.CurrentAmountOwed <= 0)
            {
                if(!(borrower is Player)) { return; }
                SystemConversation.SetPrimaryConversationText($"Your loan has been fully paid off. Thank you for your business.", true);
                ShowStartMenu();
                return;
            }
            if(!(borrower is Player)) { return; }
            SystemConversation.SetPrimaryConversationText($"We receive your payment of {amount}g. You still owe {debtCommitment.CurrentAmountOwed}g.", true);
            Menu.Refresh();
        }
        /// <summary>
        /// Moves gold from the owner into the building's lending pool, which raises which loan
        /// tiers can be funded; a failed payment is logged and nothing else changes.
        /// </summary>
        void OwnerDeposit(Character owner, int amount)
        {
            if(owner is Player) { Player.Log($"Player is depositing {amount} in a Financial House"); }
            bool success = owner.inventory.PayGold(amount, inventory);
            if(!success)
            {
                DLogger.Error(26, $"Failed to remove requested Gold amount from the owner's inventory.", ProcessTag.Financial);
                return;
            }
            if(!(owner is Player)) { return; }
            SystemConversation.SetPrimaryConversationText($"We will put it to good use.", true);
            Menu.Refresh();
        }
        /// <summary>
        /// Reverse of OwnerDeposit: moves gold from the lending pool to the owner, logging an error
        /// if the building cannot pay.
        /// </summary>
        void OwnerWithdraw(Character owner, int amount)
        {
            if(owner is Player) { Player.Log($"Player is withdrawing {amount} from a Financial House"); }
            bool success = inventory.PayGold(amount, owner);
            if(!success)
            {
                DLogger.Error(27, $"Failed to remove requested Gold amount from the Financial House's inventory.", ProcessTag.Financial);
                return;
            }
            if(!(owner is Player)) { return; }
            SystemConversation.SetPrimaryConversationText($"Alright, here's what is yours.", true);
            Menu.Refresh();
        }
        /// <summary>
        /// The player may trade here only if their borrowing limit reaches the smallest tier; for
        /// example, a limit of 4,999 against a first tier of 5,000 refuses trade.
        /// </summary>
        public override bool CanPlayerTradeHere()
        {
            return GetMaxAmountCharacterCouldBorrow(Game.Instance.player) >= borrowableAmounts[0];
        }
        /// <summary>
        /// Rejection wording depends on the owner's current mood.
        /// </summary>
        public override string GetTradeRejectionText()
        {
            return Brain.GetResponse(Brain.EducationLevel.Low, Owner.brain.mood, Brain.Stimulus.NoTradeFinancialHouse);
        }
        /// <summary>
        /// Builds up to three sections. An owning player gets deposit and withdraw buttons plus
        /// extension buttons for loans that can still be extended. A non-owner without an active
        /// debt to the owner gets loan offers. Any player with such a debt gets the payback
        /// section.
        /// </summary>
        protected override void RefreshTradeMenuInternal(object payload = null)
        {
            if(IsOwnedByPlayer)
            {
                NPCMenuHeaderData header = new NPCMenuHeaderData();
                header.headerText = "Administration";
                header.filter = NPCMenuFilter.Administration;
                HUDController.Instance.AddTradeHeaderToMenu(header);
                foreach(int amount in ownerTransactionAmounts)
                {
                    GenerateDepositOption(amount);
                }
                foreach (int amount in ownerTransactionAmounts)
                {
                    GenerateWithdrawOption(amount);
                }
                List<CommitmentDebt> commitmentDebts = GetAllLoans();
                foreach(CommitmentDebt debt in commitmentDebts)
                {
                    GenerateCurrentLoans(debt);
                }
            }
            else
            {
                // Loan offers are hidden while the player has an active debt to this owner, so a
                // player holds at most one such loan at a time through this menu.
                if(!Game.Instance.player.IsCommitmentOfTypeActive(Commitment.Type.Debt, Owner))
                {
                    // Limit and rate are computed once and shared by every loan button, so all
                    // tiers show the same interest.
                    int maxCanBorrow = GetMaxAmountCharacterCouldBorrow(Game.Instance.player);
                    float interestRate = GetInterestAmount(Game.Instance.player);
                    NPCMenuHeaderData borrowHeader = new NPCMenuHeaderData();
                    borrowHeader.headerText = "Loans Available";
                    borrowHeader.filter = NPCMenuFilter.Loan;
                    HUDController.Instance.AddTradeHeaderToMenu(borrowHeader);
                    foreach(int amount in borrowableAmounts)
                    {
                        GenerateLoanOption(amount, maxCanBorrow, interestRate);
                    }
                }
            }
            if(Game.Instance.player.IsCommitmentOfTypeActive(Commitment.Type.Debt, Owner))
            {
                NPCMenuHeaderData payBackHeader = new NPCMenuHeaderData();
                payBackHeader.headerText = "Pay Back Loan";
                payBackHeader.filter = NPCMenuFilter.Loan;
                HUDController.Instance.AddTradeHeaderToMenu(payBackHeader);
                CommitmentDebt commitmentDebt = GetLoanInfo(Game.Instance.player);
                GeneratePartialPaybackOption(commitmentDebt);
                GeneratePaybackOption(commitmentDebt);
                GenerateExtensionOption();
            }
        }
        /// <summary>
        /// An owner-granted extension also clears isExtendible, so the loan drops out of
        /// GenerateCurrentLoans and cannot be extended again this way.
        /// </summary>
        void PlayerGiveExtension(CommitmentDebt debt)
        {
            Player.Log("Player is giving an extension on a loan");
            debt.AddExtension(loanExtensionMonthDuration);
            debt.isExtendible = false;
            Menu.Refresh();
        }

        void GenerateDepositOption(int amount)
        {
            // Hides amounts the player cannot cover; the description shows funds as they were when
            // the menu was built.
            if(Game.Instance.player.inventory.Gold < amount) { return; }
            NPCMenuOptionData depositData = new NPCMenuOptionData();
            depositData.icon = "Administration";
            depositData.name = $"Deposit {amount}g";
            depositData.description = $"Add {amount}g to the Financial House's working funds. This may increase the number and size of loans able to be given out at a time. Current working funds: {inventory.Gold}g.";
            depositData.filter = NPCMenuFilter.Administration;
            depositData.action = (serviceTemplate) =>
            {
                // The closure captures amount, so each button deposits its own fixed sum.
                OwnerDeposit(Game.Instance.player, amount);
            };
            HUDController.Instance.AddTradeItemToMenu(depositData);
        }
        void GenerateWithdrawOption(int amount)
        {
            // Hides withdrawals larger than the building's current gold.
            if(inventory.Gold < amount) { return; }
            NPCMenuOptionData withdrawData = new NPCMenuOptionData();
            withdrawData.icon = "Administration";
            withdrawData.name = $"Withdraw {amount}g";
            withdrawData.description = $"Take {amount}g from the Financial House's working funds. This may reduce the number and size of loans able to be given out at a time. Current working funds: {inventory.Gold}g.";
            withdrawData.filter = NPCMenuFilter.Administration;
            withdrawData.action = (serviceTemplate) =>
            {
                OwnerWithdraw(Game.Instance.player, amount);
            };
            HUDController.Instance.AddTradeItemToMenu(withdrawData);
        }
        void GenerateCurrentLoans(CommitmentDebt debt)
        {
            // Only loans still marked extendible get a button.
            if(!debt.isExtendible) { return; }
            NPCMenuOptionData giveExtensionData = new NPCMenuOptionData();
            giveExtensionData.icon = "Administration";
            giveExtensionData.name = "Give " + debt.from.FullName + " an Extension";
            giveExtensionData.description = $"Give {debt.from.NameEx} an extension on their loan for {loanExtensionMonthDuration} months. They have had {debt.extensions} extensions so far. They currently owe {debt.CurrentAmountOwed}g to be repaid by {debt.nextProcessDate}.";
            giveExtensionData.filter = NPCMenuFilter.Administration;
            giveExtensionData.action = (serviceTemplate) =>
            {
                PlayerGiveExtension(debt);
            };
            HUDController.Instance.AddTradeItemToMenu(giveExtensionData);
        }
        /// <summary>
        /// A tier is offered only when both the borrower's limit and the building's gold cover it;
        /// for example, a limit of 30,000 with 60,000 gold shows 5,000, 10,000 and 25,000.
        /// </summary>
        void GenerateLoanOption(int amount, int maxCanBorrow, float interestRate)
        {
            bool canBorrowEnough = maxCanBorrow >= amount;
            bool fundsAvilable = inventory.Gold >= amount;
            if(!canBorrowEnough || !fundsAvilable) { return; }
            NPCMenuOptionData loanOptionData = new NPCMenuOptionData();
            loanOptionData.icon = "Action";
            loanOptionData.name = $"Borrow {amount}g";
            loanOptionData.description = $"Take out a loan for {amount}g at an interest rate of {interestRate}%.";
            loanOptionData.filter = NPCMenuFilter.Loan;
            loanOptionData.action = (serviceTemplate) =>
            {
                StartLoanWith(Game.Instance.player, amount, loanStartingMonthDuration, interestRate);
            };
            HUDController.Instance.AddTradeItemToMenu(loanOptionData);
        }
        void GeneratePartialPaybackOption(CommitmentDebt commitment)
        {
            // Requires the player to hold the amount and to owe at least that much, so this
            // payment never exceeds the balance.
            if(Game.Instance.player.inventory.Gold < playerPayBackAmount || commitment.CurrentAmountOwed < playerPayBackAmount) { return; }
            NPCMenuOptionData paybackOptionData = new NPCMenuOptionData();
            paybackOptionData.icon = "Action";
            paybackOptionData.name = $"Pay {playerPayBackAmount} Back";
            paybackOptionData.description = $"Pay back {playerPayBackAmount}g for your loan, taking the amount you owe down to {commitment.CurrentAmountOwed - playerPayBackAmount}g";
            paybackOptionData.filter = NPCMenuFilter.Loan;
            paybackOptionData.action = (serviceTemplate) =>
            {
                PaybackLoan(Game.Instance.player, playerPayBackAmount);
            };
            HUDController.Instance.AddTradeItemToMenu(paybackOptionData);
        }
        void GeneratePaybackOption(CommitmentDebt commitment)
        {
            // Offered only when the player can clear the whole balance in one payment.
            if(Game.Instance.player.inventory.Gold < commitment.CurrentAmountOwed) { return; }
            NPCMenuOptionData paybackOptionData = new NPCMenuOptionData();
            paybackOptionData.icon = "Action";
            paybackOptionData.name = $"Pay off loan ({commitment.CurrentAmountOwed}g)";
            paybackOptionData.description = $"Pay off the rest of your loan.";
            paybackOptionData.filter = NPCMenuFilter.Loan;
            paybackOptionData.action = (serviceTemplate) =>
            {
                // CurrentAmountOwed is read when the button is pressed, not when the menu was
                // built.
                PaybackLoan(Game.Instance.player, commitment.CurrentAmountOwed);
            };
            HUDController.Instance.AddTradeItemToMenu(paybackOptionData);
        }
        /// <summary>
        /// Always shown during an active debt; eligibility and the persuasion roll happen in
        /// TryGetExtension on click.
        /// </summary>
        void GenerateExtensionOption()
        {
            NPCMenuOptionData extensionOptionData = new NPCMenuOptionData();
            extensionOptionData.icon = "Action";
            extensionOptionData.name = $"Request Extension";
            extensionOptionData.description = $"Try to persuade the worker to provide an extension on your loan.";
            extensionOptionData.filter = NPCMenuFilter.Loan;
            extensionOptionData.action = (serviceTemplate) =>
            {
                TryGetExtension(Game.Instance.player);
            };
            HUDController.Instance.AddTradeItemToMenu(extensionOptionData);
        }
        /// <summary>
        /// Returns the first debt from the borrower to the owner tied to this building, or null
        /// when there is none or the match is not a CommitmentDebt.
        /// </summary>
        CommitmentDebt GetLoanInfo(Character borrower)
        {
            return Owner.commitments.Find(commitment => commitment.type == Commitment.Type.Debt && commitment.from == borrower && commitment.to == Owner && commitment.at == this) as CommitmentDebt;
        }
        /// <summary>
        /// Selects debts by whether this building's inventory is one of the repayment targets,
        /// rather than by the at field GetLoanInfo uses.
        /// </summary>
        List<CommitmentDebt> GetAllLoans()
        {
            List<CommitmentDebt> loans = new List<CommitmentDebt>();
            foreach(Commitment co in Owner.commitments)
            {
                if (co.type != Commitment.Type.Debt) { continue; }
                if(co.targetInventoryShares.Exists(x => x.Item1 == inventory))
                {
                    CommitmentDebt loan = co as CommitmentDebt;
                    loans.Add(loan);
                }
            }
            return loans;
        }

        int GetTotalCurrentlyOwedBack()
        {
            return 0;
        }

        #region Save System
        /// <summary>
        /// Returns the cached id when this building was already written in the current save pass,
        /// so several references share one row. Otherwise the row is registered through SaveRow
        /// before its location fields are filled.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            BuildingDataRow row = new BuildingDataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseLocationRow(this);

            return row.id;
        }
        /// <summary>
        /// Runs after rows are loaded, so the saved id can be turned back into the WorldDate
        /// object.
        /// </summary>
        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);

            BuildingDataRow buildingRow = row as BuildingDataRow;

            lastAttemptedLoan = GameSaveSystem.GetById(buildingRow.lastAttemptedLoanID) as WorldDate;
        }

        /// <summary>
        /// Adds the lastAttemptedLoan reference to the standard building row; rowType records the
        /// concrete type name for loading.
        /// </summary>
        public class BuildingDataRow : AbstractBuildingDataRow
        {
            public ulong lastAttemptedLoanID;

            public BuildingDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BuildingDataRow).ToString();
            }

            /// <summary>
            /// Builds a fresh instance with constructor defaults and applies the saved location
            /// data; references are linked later in FillReference.
            /// </summary>
            public override ISaveable Extract()
            {
                FinancialHouse instance = new FinancialHouse();
                SetBaseLocation(instance);
                return instance;
            }

            public override void SetBaseLocationRow(Location location)
            {
                base.SetBaseLocationRow(location);

                FinancialHouse financialHouse = location as FinancialHouse;
                // A null date is stored as 0; otherwise the date writes its own row and the id is
                // kept.
                lastAttemptedLoanID = financialHouse.lastAttemptedLoan?.CreateDataRow() ?? 0;
            }
        }
        #endregion
    }
}
