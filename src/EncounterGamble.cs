/*
 * Runs a dice game against a house dealer in which each gambler adds dice totals toward 60, and
 * anyone over 60 busts. StartMenu offers bet sizes based on the player's gold. GambleAnte fixes
 * the per-throw ante and throws two dice, and ThrowDice hands the roll to a display event whose
 * callback, Gamble, charges the ante and scores the throw. After each player action, CompleteRound
 * gives the dealer a turn and settles the game once nobody is still rolling, reporting the result
 * and paying out the pot. Reset clears every Gambler's per-game state before a new game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;

namespace Archmage
{
	/// <summary>
	/// Encounter that owns the two gamblers and all per-game state; every menu callback below reads
	/// and writes the same fields.
	/// </summary>
	public class EncounterGamble:Encounter
	{
		Gambler dealer;
		Gambler playerGambler;
		/// <summary>
		/// Holds the dealer and the player in that order; pot totals, the stats table and winner
		/// checks all iterate this list.
		/// </summary>
		List<Gambler> gamblers;

		/// <summary>
		/// Scores above this bust, and hitting it exactly is a Full Moon that forces the player to
		/// stand.
		/// </summary>
		const int TargetScore = 60;
		int games;
		public override bool Setup()
		{
			SetupActionPointSystem(false, false);
			titleText = "Two Moons";
			games = 0;
			SetImage("gamble");
			return true;
		}

		/// <summary>
		/// Per-throw wager for the current game; Reset puts it back to 10 and GambleAnte replaces
		/// it with the chosen stake.
		/// </summary>
		int ante = 10;

		/// <summary>
		/// The dealer's money comes from the supplied house inventory rather than the dealer
		/// character's own, while the player uses their own inventory.
		/// </summary>
		public EncounterGamble(Character dealerCharacter, Inventory houseInventory)
		{
			gamblers = new List<Gambler>();
			dealer = new Gambler(dealerCharacter, houseInventory);
			playerGambler = new Gambler(Game.Instance.player);
			gamblers.Add(dealer);
			gamblers.Add(playerGambler);
			
		}

		/// <summary>
		/// Must run before each game, since scores, bets and states otherwise carry over and
		/// IsGameOver would stay true from the last game.
		/// </summary>
		void Reset()
		{
			ante = 10;

			foreach (var gambler in gamblers)
			{
				gambler.totalScore = 0;
				gambler.totalDiceRolled = 0;
				gambler.totalBet = 0;
				gambler.state = Gambler.State.ROLLING;
				gambler.lastAction = "";
			}
		}

		/// <summary>
		/// The payload selects the opening line: null gives the dealer's arrival flavor, -1 (from
		/// "Play again.") gives a rematch line, and any other int, such as 1 from the help screens,
		/// skips the arrival and uses the plain greeting.
		/// </summary>
		public override void StartMenu(object payload = null)
		{
			var flavor = "";
			Reset();
			if (payload == null)
			{
				string d20Text = "";
				d20Text = ExtensionMethodsString.Capitalize(dealer.character.Pronoun) + utility.Choose(
					" carefully removes each ornate die from the case",
					" spins each die on its end checking for balance",
					" retrieves then juggles the dice playfully before letting them drop",
					" inspects one die carefully, shrugs,",
					" looks to the ceiling, mutters something,"
					);


				flavor += $"{dealer.character.FirstName} {utility.Choose("joins you at", "meets you at", "shuffles over to", "runs over to")} the table.  {d20Text} and asks,";

			}



			// The cast assumes any non-null payload is a boxed int.
			if (payload != null && (int)payload == -1)
			{
				flavor = $"{dealer.character.FirstName} says, \"" + utility.Choose($"I feel lucky this {Game.Instance.Now.MorningAfternoonNight}!", "Let's go again!", "Another go!", "Round we go!", "Still got some gold for me to win?", "OK, here we go!", "I can feel this next game will be better.") + "\"";
			}
			else
			{
				flavor += $"{dealer.character.FirstName} says, \"" + utility.Choose($"Feeling lucky this {Game.Instance.Now.MorningAfternoonNight}?", "Going to win all my gold, eh?", "Time for some excitement?", "Ready to play?") + "\"";
			}

			text = flavor;

			EncounterMenu.Clear();

			EncounterMenu.SetTopMenu(StartMenu);

			EncounterMenu.MenuAdd("How to play", Help);
			var playerGold = Game.Instance.player.inventory.Gold;
			int bet = 10;
			if (playerGold < bet)
			{
				text += "You don't have enough money to play. Lowest bet is " + Tag.Gold(bet);
			}

			// Each stake is offered only when gold strictly exceeds it, so a player holding
			// exactly 10 gold sees no bet option.
			if (playerGold > 10)
			{
				EncounterMenu.MenuAdd("Play at " + Tag.Gold(10) + " per Throw", GambleAnte, 10);
			}

			if (playerGold > 25)
			{
				EncounterMenu.MenuAdd("Play at " + Tag.Gold(25) + " per Throw", GambleAnte, 25);
			}
			if (playerGold > 100)
			{
				EncounterMenu.MenuAdd("Play at " + Tag.Gold(100) + " per Throw", GambleAnte, 100);
			}
			if (playerGold > 250)
			{
				EncounterMenu.MenuAdd("Play at " + Tag.Gold(250) + " per Throw", GambleAnte, 250);
			}

			EncounterMenu.MenuAdd("Leave", EndEncounter);

			UpdateText(text, true);
		}

		void Help(object payload = null)
		{
			text = "Goal: Get as close as you can to 60 without going over. Going over 60 is a 'Bust' and immediate loss.";
			text += "\nEach player begins by throwing 2 dice.  This creates their starting position.";
			text += "\nEach turn the current player decides to 1) Stand or 2) Pay a bet and 'Throw' 1-4 dice.  The sum of the roll is added to the previous roll.  If the total is over 60 the player Busts and loses automatically.";

			EncounterMenu.Clear();
			EncounterMenu.MenuAdd("More info", Help2);
			EncounterMenu.MenuAdd("Enough Information", StartMenu, 1);
			EncounterMenu.MenuAdd("Leave", EndEncounter);
			UpdateText(text, false);
		}

		void Help2(object payload = null)
		{
			text = "If the house has a higher score than any player, or all players Bust, the house wins.  If the house Busts, the player with the highest score wins.";
			text += "\nIf players tie for highest score they have a Crescent Moon and split the winnings equally.\nHitting exactly 60 is a Full Moon and each losing player is required to pay an additional throw bet to the winner.";

			EncounterMenu.Clear();

			EncounterMenu.MenuAdd("Continue", StartMenu, 1);
			EncounterMenu.MenuAdd("Leave", EndEncounter);

			UpdateText(text, false);
		}

		/// <summary>
		/// Starts a new game with the chosen stake as the ante; the opening throw of two dice costs
		/// one ante like any later throw.
		/// </summary>
		void GambleAnte(object payload = null)
		{
			games += 1;
			ante = (int)payload;
			ThrowDice(2);
		}

		void Throw(object payload = null)
		{
			int numberDice = (int)payload;
			ThrowDice(numberDice);
		}

		void Stand(object payload = null)
		{
			playerGambler.state = Gambler.State.STANDING;
			playerGambler.lastAction = "Stand";
			CompleteRound();
		}

		/// <summary>
		/// Records the throw before the result is known, then clears the menu so nothing can be
		/// chosen until the dice display calls back into Gamble.
		/// </summary>
		void ThrowDice(int numberOfDice)
		{
			text = "";

			playerGambler.lastAction = "Threw " + numberOfDice;
			playerGambler.totalDiceRolled += numberOfDice;
			EncounterMenu.Clear();
			Action<List<int>> diceDisplayResults = Gamble;
			// The dice display performs the roll and passes the individual results to Gamble.
			Messenger<Action<List<int>>, int>.Broadcast(Events.ThrowMultipleDieWithoutFX, diceDisplayResults, numberOfDice);
		}

		/// <summary>
		/// Callback from the dice display, so scoring happens only after the animation reports its
		/// results.
		/// </summary>
		void Gamble(List<int> diceResults)
		{
			var amountThrown = 0;

			text = "";
			foreach (var die in diceResults)
			{
				amountThrown += die;
			}

			// The ante is charged here, once per throw however many dice were thrown, so throwing
			// four dice costs the same as throwing one.
			playerGambler.inventory.RemoveGold(ante);
			playerGambler.totalBet += ante;
			playerGambler.totalScore += amountThrown;


			if (playerGambler.totalScore > TargetScore)
			{
				playerGambler.state = Gambler.State.BUST;
				text += "You BUST with " + playerGambler.totalScore + ".\n You lost your " + playerGambler.totalBet + "gp wager.";
				EncounterMenu.MenuAdd("Leave", EndEncounter);
			}
			else if (playerGambler.totalScore == TargetScore)
			{
				// Reaching exactly 60 stands automatically, so no further throw options are
				// offered.
				playerGambler.state = Gambler.State.STANDING;
				playerGambler.lastAction = "Stand";
			}
			else
			{
				text += "You roll " + amountThrown;


				// Throw options appear only while the player can cover another ante; otherwise
				// only Stand is offered.
				if (playerGambler.inventory.Gold >= ante)
				{
					EncounterMenu.MenuAdd("Throw 1 more die (" + Tag.Gold(ante) + ")", Throw, 1);
					EncounterMenu.MenuAdd("Throw 2 more die (" + Tag.Gold(ante) + ")", Throw, 2);
					EncounterMenu.MenuAdd("Throw 3 more die (" + Tag.Gold(ante) + ")", Throw, 3);
					EncounterMenu.MenuAdd("Throw 4 more die (" + Tag.Gold(ante) + ")", Throw, 4);
				}
				EncounterMenu.MenuAdd("Stand at " + playerGambler.totalScore + ".", Stand);
			}

			// Runs after the menu is built; if the game ends here, ReportGameResults clears that
			// menu and replaces it with the end-of-game choices.
			CompleteRound();

			UpdateText(text, false);
		}

		/// <summary>
		/// Gives the dealer one turn per player action. If the player has already stood or bust and
		/// the dealer is still rolling, it recurses so the dealer keeps taking turns until no one
		/// is rolling.
		/// </summary>
		void CompleteRound()
		{
			// The dealer bets without gold being deducted, yet its totalBet still grows and so
			// counts toward the pot.
			NPCTurn(dealer, false);

			CheckGameState();
			UpdatePlayerGameStats();

			if (!IsGameOver())
			{
				if (playerGambler.state == Gambler.State.BUST || playerGambler.state == Gambler.State.STANDING)
				{
					CompleteRound();
				}
			}
		}

		/// <summary>
		/// Does nothing while anyone is still rolling. Otherwise it reports one of three outcomes
		/// (everyone bust, a single winner, or a tie) and then pays out.
		/// </summary>
		void CheckGameState()
		{
			if (IsGameOver())
			{
				List<Gambler> winnerList = GetWinners();

				//No one won so the house won so pay the house
				if (winnerList.Count == 0)
				{
					ReportGameResults("Everyone Lost", "Everyone busted");
				}
				//single winners.
				else if (winnerList.Count == 1)
				{
					Gambler winningGambler = winnerList[0];

					string victoryMessage = winnerList[0].character.FullName + " wins!";

					if (winningGambler == playerGambler)
					{
						victoryMessage = "You win!";
					}

					//full moon, every other gambler pays one more throw
					if (winningGambler.totalScore == TargetScore)
					{
						victoryMessage = "Full Moon!";
						winningGambler.lastAction += " Full Moon!";

						// On a Full Moon, every other gambler pays one more ante before the pot is
						// reported, so the reported and paid pot includes these extra bets.
						foreach (Gambler gambler in gamblers)
						{
							if (gambler != winningGambler)
							{
								gambler.inventory.RemoveGold(ante);
								gambler.totalBet += ante;
							}
						}
					}

					// The amount shown is the whole pot, which includes the winner's own wagers.
					ReportGameResults(victoryMessage, $"\n{winningGambler.character.FirstName} won {Tag.Gold(totalPot())} with a score of {winningGambler.totalScore}!");
				}
				//multiple winners
				else
				{
					// Builds a list such as "Ana and Bram" by inserting " and " before every name
					// after the first.
					string names = "";
					int count = 0;
					foreach (Gambler gambler in winnerList)
					{
						if (count > 0)
						{
							names += " and ";
						}
						names += gambler.character.FirstName;
						count++;
					}

					ReportGameResults("Crescent Moon!", $"\n{names} tie with a score of {winnerList[0].totalScore}! They split the {Tag.Gold(totalPot())} pot!");
				}

				payRewards(winnerList);
			}
		}

		/// <summary>
		/// With no winners the dealer's inventory takes the whole pot; otherwise the pot is split
		/// by integer division, so a 45 gold pot between two winners pays 22 each and the leftover
		/// 1 is not paid out.
		/// </summary>
		void payRewards(List<Gambler> winnerList)
		{
			if (winnerList.Count == 0)
			{
				dealer.inventory.AddGold(totalPot(), true);
			}
			else
			{
				int potSplit = totalPot() / winnerList.Count;
				foreach (var gambler in winnerList)
				{
					gambler.inventory.AddGold(potSplit, true);
				}
			}
		}

		/// <summary>
		/// Returns the highest-scoring gamblers who did not bust. Because they are sorted
		/// descending, the first is always added and later ones only if they match its score, so 55
		/// and 48 give one winner while 52 and 52 give two. The list is empty if everyone bust.
		/// </summary>
		List<Gambler> GetWinners()
		{
			List<Gambler> winnerList = new List<Gambler>();
			var bestScore = 0;
			foreach (var gambler in gamblers.Where(x => x.state != Gambler.State.BUST).OrderByDescending(y => y.totalScore))
			{
				if (gambler.totalScore >= bestScore)
				{
					bestScore = gambler.totalScore;
					winnerList.Add(gambler);
				}
			}

			return winnerList;
		}

		/// <summary>
		/// The game is over once no gambler is in the ROLLING state.
		/// </summary>
		bool IsGameOver()
		{
			foreach (var gambler in gamblers.Where(x => x.state == Gambler.State.ROLLING))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Standing gamblers are not skipped. A standing dealer stays standing only because its
		/// score, and so NPCChooseHowManyDice's answer of 0, no longer changes.
		/// </summary>
		void NPCTurn(Gambler gambler, bool deductGoldWhenBetting = true)
		{
			if (gambler.state == Gambler.State.BUST)
			{
				return;
			}

			//Look how many dice
			bool notEnoughMoney = deductGoldWhenBetting && gambler.inventory.Gold < ante;
			// The choice is made even when money is short; in that case it is ignored and the
			// gambler stands.
			var diceThrown = NPCChooseHowManyDice(gambler);

			if (notEnoughMoney || diceThrown == 0)
			{
				gambler.state = Gambler.State.STANDING;
				gambler.lastAction = "Stand";
			}
			else
			{
				gambler.state = Gambler.State.ROLLING;
				gambler.lastAction = "Threw " + diceThrown;
				gambler.totalDiceRolled += diceThrown;

				// When deductGoldWhenBetting is false the bet is still recorded in totalBet but no
				// gold leaves the inventory.
				if (deductGoldWhenBetting)
				{
					gambler.inventory.RemoveGold(ante);
				}
				gambler.totalBet += ante;

				gambler.totalScore += RollGamblerDice(diceThrown);
			}

			// Checked after either branch, but only a throw can raise the score past 60.
			if (gambler.totalScore > TargetScore)
			{
				gambler.state = Gambler.State.BUST;
				gambler.lastAction += " Bust!";
			}
		}

		/// <summary>
		/// Rolls the given number of dice through the utility roller and returns their sum.
		/// </summary>
		static int RollGamblerDice(int diceToRollCount)
		{
			var sum = 0;
			List<int> diceResults = utility.RollBunchOfDiceSeparated(diceToRollCount, 1, 20);

			foreach (var result in diceResults)
			{
				sum += result;
			}

			return sum;
		}

		/// <summary>
		/// Builds the pot header and a positioned score table; rival scores show "?" until the game
		/// is over, while the player's own score is always shown.
		/// </summary>
		void UpdatePlayerGameStats()
		{
			var playerStats = $"<style=gamblingtitle>Pot: {Tag.Gold(totalPot(),false)}</style> <sprite name=gold>  ({Tag.Gold(ante)} Throws)";

			playerStats += "<color=#53190F>\n\n<pos=100>Score<pos=200>Throws<pos=300>Wagered<pos=400>Last Turn:</color>";

			foreach (var gambler in gamblers)
			{
				var score = "?";

				if (IsGameOver())
				{
					score = gambler.totalScore.ToString();
				}

				// Only the player's row opens a style, but every row closes one.
				if (gambler == playerGambler)
				{
					playerStats += "<style=common>";
				}
				playerStats += $"\n{gambler.character.FirstName}<pos=100>{(gambler == playerGambler ? playerGambler.totalScore.ToString() : score)}<pos=200>{gambler.totalDiceRolled}<pos=300>{Tag.Gold(gambler.totalBet)}<pos=400>{gambler.lastAction}</style>";
			}

			UpdateText(playerStats, false);
		}

		/// <summary>
		/// Shows the result as an event card, advances the clock by an hour, and rebuilds the menu
		/// for a rematch or leaving.
		/// </summary>
		void ReportGameResults(string title, string s)
		{
			choices.Clear();

			// The icon shows a loss unless the player is among the winners, with the larger coin
			// icon for pots over 500.
			var icon = "skilldown";
			if (GetWinners().Contains(playerGambler))
			{
				if (totalPot() > 500)
				{
					icon = "goldcoins2";
				}
				else
				{
					icon = "goldcoins1";
				}
			}

			EventCardManager.QueueEventCard(new EventCardData(title, icon, s, EventCardAction.None, null,
						"", false, null, null, null,
						null, null));
			Game.Instance.PassHours(1);

			EncounterMenu.Clear();

			// Expects the player to be standing in a Building. A rematch is offered unless the
			// building keeps hours and closes within an hour.
			Building b = Game.Instance.player.currentLocation as Building;
			if (!b.IsAlwaysOpen && b.TimeUntilClose() <= 1)
			{
				text += "\n\"That's it for today, time to close.\"";

			}
			else
			{
				EncounterMenu.MenuAdd("Play again.", StartMenu, -1);
			}
			EncounterMenu.MenuAdd("Leave the table.", EndEncounter);



		}

		/// <summary>
		/// The pot is the sum of every gambler's recorded bets, including the dealer's bets that
		/// were never deducted from gold.
		/// </summary>
		int totalPot()
		{
			int pot = 0;
			foreach (var gambler in gamblers)
			{
				pot += gambler.totalBet;
			}

			return pot;
		}

		/// <summary>
		/// Dealer strategy by current score: 0 throws 2 dice, 1–5 throws 3, 6–25 throws 2, 26–45
		/// throws 1, and above 45 stands (returns 0).
		/// </summary>
		int NPCChooseHowManyDice(Gambler gambler)
		{
			if (gambler.totalScore == 0)
			{
				return 2;
			}
			if (gambler.totalScore <= 5)
			{
				return 3;
			}
			if (gambler.totalScore <= 25)
			{
				return 2;
			}
			if (gambler.totalScore <= 45)
			{
				return 1;
			}
			return 0;

		}

	}

	/// <summary>
	/// Per-game record for one seat at the table, paired with the inventory that pays and receives
	/// its gold.
	/// </summary>
	public class Gambler
	{
		public enum State { ROLLING, STANDING, BUST }
		public Character character;
		public Inventory inventory;
		public int totalScore;
		public int totalBet;
		public int totalDiceRolled;
		public string lastAction;

		/// <summary>
		/// New gamblers start ROLLING, so a fresh game is not over until each one stands or busts.
		/// </summary>
		public State state = State.ROLLING;

		public Gambler() { }
		/// <summary>
		/// Uses the character's own inventory for bets and winnings.
		/// </summary>
		public Gambler(Character character)
		{
			this.character = character;
			this.inventory = character.inventory;

		}

		/// <summary>
		/// Lets a seat draw on a separate inventory, as the dealer does with the house inventory.
		/// </summary>
		public Gambler(Character character, Inventory inventory)
		{
			this.character = character;
			this.inventory = inventory;
		}
	}
}
