/*
 * Offers the current NPC's loan menu: three debts sized from the lender's total wealth, each a
 * CommitmentDebt carried as a menu payload until the player picks one. SubMenu sets tmpNpc and
 * calls CalculateThings, which resets the terms and then raises the lending share and lowers
 * interest by relationship tier. Borrow then records the memory, pays out the principle and adds
 * the debt to the player's commitments. The interaction is hidden while the NPC already has an
 * outstanding debt with the player.
 */
using Defiance;

namespace Archmage
{
	public class InteractionBorrow : InteractionNPC
	{
		//Configurable values
		public float willingToLend = 0.20f;
		public float term = WorldDate.hoursPerMonth;
		public float interest = 15;
		public InteractionBorrow()
		{
			menuToAppearIn.Add("REQUEST");         //A list of scene names  where this interaction can occur.
			title = "Borrow";                   //External name/label of this interaction
			description = "Borrow <sprite name=\"gold\"> for a period of time.  Higher <sprite name=\"relationship\"> leads to higher sums and longer time peroids. "; //Full description of the activity for interaction tool tip
			command = "TALK_BORROW";            //Internal action name
			submenu = true;
			menuMethod = SubMenu;
			subcommandAppear = "TALK_BORROW";
			subcommandExecute = "TALK_BORROWAMOUNT";
			completionCommand = "TALK";         //scene to return back to after processing the interaction
			relationshipMin = Relationship.CasualFriendMin();            //relationship range with NPC that you can perform this interaction.
			relationshipMax = 100000;
			duration = 1;    //number of hours it takes to perform this interaction.
			canFail = false;
			verb = MemoryType.Lend;
		}

		protected override string SpecialDescription()
		{
			CalculateThings();
			if (Game.Instance.CurrentNPC.brain.OutstandingDebt(Game.Instance.player)) return Tag.Bad("Will not lend you more money.");

			return $"Will lend up to {willingToLend:P0} of their personal wealth.";
		}

		protected override bool SpecialRequirementsMet(Character npc)
		{
			if (npc == null) return false;
			//NPC can not be in debt to you
			if (npc.brain.OutstandingDebt(Game.Instance.player)) return false;
			return true;
		}

		public override void SubMenu(object payload)
		{
			// tmpNpc must be set before CalculateThings, which reads the relationship from it.
			Character bank = Game.Instance.CurrentNPC;
			tmpNpc = bank;
			CalculateThings();

			// Example: a best friend worth 1000 gold gives 500 here, so the three offers carry
			// principles of 500, 375 and 250 at zero interest.
			float wealthForLoan = bank.TotalWealth() * willingToLend;

			CommitmentDebt immediate = new CommitmentDebt();
			immediate.interestRate = interest;
			immediate.principle = (int)wealthForLoan;
			immediate.to = bank;
			immediate.nextProcessDate = Game.Instance.Now;
			immediate.nextProcessDate.AddMonths(1);

			CommitmentDebt oneMonth = new CommitmentDebt();
			oneMonth.interestRate = interest;
			oneMonth.principle = (int)(wealthForLoan * 0.75f);
			oneMonth.to = bank;
			oneMonth.nextProcessDate = Game.Instance.Now;
			oneMonth.nextProcessDate.AddMonths(2);

			CommitmentDebt twoMonth = new CommitmentDebt();
			twoMonth.interestRate = interest;
			twoMonth.principle = (int)(wealthForLoan * 0.5f);
			twoMonth.to = bank;
			twoMonth.nextProcessDate = Game.Instance.Now;
			twoMonth.nextProcessDate.AddMonths(3);

			Menu.SetSubMenu(SubMenu);
			Menu.SubMenuAdd(immediate.LendText(false), "", "TALK_BORROWAMOUNT", Borrow, true, immediate);
			Menu.SubMenuAdd(oneMonth.LendText(false), "", "TALK_BORROWAMOUNT", Borrow, true, oneMonth);
			Menu.SubMenuAdd(twoMonth.LendText(false), "", "TALK_BORROWAMOUNT", Borrow, true, twoMonth);

			SystemConversation.SetPrimaryConversationText("Here is what I can do to help:" + "\n" + immediate.LendText(true) + "\n" + oneMonth.LendText(true) + "\n" + twoMonth.LendText(true), true);
		}

		private void Borrow(object payload)
		{
			// The payload is the CommitmentDebt attached to the chosen submenu entry in SubMenu.
			CommitmentDebt loan = (CommitmentDebt)payload;
			tmpNpc.Interact(MemoryType.Lend, loan.LendText(false), Game.Instance.player, 0, true, 0, loan);
			Game.Instance.player.inventory.AddGold(loan.principle, true);
			Game.Instance.player.commitments.Add(loan);
			Game.Instance.Notice($"New Debt of {Tag.Gold(loan.GetGoldAmountDueOnNextProcessDate(), true)}.", true);
			SystemConversation.SetPrimaryConversationText(utility.Choose("Please keep this just between us.", "You HAVE to pay me back, got it?", "Happy to help."));
		}

		private void CalculateThings()
		{
			// Resets to the base terms first so a tier from a previous NPC never carries over; the
			// best-friend check runs last, so it wins over good-friend when both hold.
			willingToLend = 0.20f;
			term = WorldDate.hoursPerMonth;
			interest = 15;
			if (tmpNpc.relationships[Game.Instance.player].IsGoodFriend())
			{
				willingToLend = 0.33f;
				interest = 5;
			}

			if (tmpNpc.relationships[Game.Instance.player].IsBestFriend())
			{
				willingToLend = 0.50f;
				interest = 0;
			}
		}
	}

}
