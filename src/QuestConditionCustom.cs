/*
 * Quest condition that maps a custom type to a built-in check; None and any unlisted type count as
 * met.
 */
using Archmage.Bard.Shared;

namespace Archmage
{
	public class QuestConditionCustom : QuestCondition
	{
		public QuestConditionTypeCustom type;

		public QuestConditionCustom(QuestConditionTypeCustom type)
		{
			this.type = type;
		}

		public override bool IsMet(object self, Quest quest)
		{
			// Kill and collect counts delegate to a new condition object per call; the remaining
			// checks read global game state or the quest's flags.
			return type switch
			{
				QuestConditionTypeCustom.None => true,
				QuestConditionTypeCustom.IsInDungeon => HasEnteredADungeon(quest),
				QuestConditionTypeCustom.IsAtDungeon => IsAtADungeon(quest),
				QuestConditionTypeCustom.IsAtATown => HasEnteredTown(),
				QuestConditionTypeCustom.HasKilledEnough => new ConditionHasKilledX().IsMet(self, quest),
				QuestConditionTypeCustom.HasCollectedEnough => new ConditionHasCollectedX().IsMet(self, quest),
                QuestConditionTypeCustom.HasGoblinEncounterTriggered => HasGoblinEncounterTriggered(quest),
				_ => true,
			};
		}

		private bool HasEnteredADungeon(Quest quest)
		{
			// True whenever any dungeon is current; the quest is not consulted.
			return Dungeons.CurrentDungeon != null;
		}

		private bool IsAtADungeon(Quest quest)
		{
			var here = Game.Instance.player.currentLocation;
			// A lair at the player's current x and y means the player stands at a dungeon.
			var lair = Game.Instance.world.GetLair(here.x, here.y);

			return lair != null;
		}

		private bool HasEnteredTown()
		{
			var town = Game.Instance.player.currentLocation.GetTownAtLocation();
			return town != null;
		}

		private bool HasGoblinEncounterTriggered(Quest quest)
		{
			return quest.questFlags.Contains("GoblinEncounterTriggered");
		}
	}
}
