/*
 * Starts an attack by the player's rival on the town terrain, with difficulty chosen from the
 * rival's base legacy score. Before that, the rival's timeForPlayer fact is reset to 0 and a
 * temporary disgust emotion is set.
 */
namespace Archmage
{
    using Archmage.Bard.Shared;
    using Archmage.Combat;
    using Archmage.Legacy;
    using Defiance;

    public class QuestEffectSpawnRivalCombat : QuestEffect
    {
        public override void Execute(Quest quest)
        {
            Character rival = Game.Instance.player.GetRival();
            rival.Set(Facts.timeForPlayer, 0);
            rival.Personality.emotionalState.SetTemporaryEmotionState(Emotion.Disgust);
            string family = rival.GetRivalFamilyGuid();
            string difficulty;
            string location = "terrain_town";
            // A rival with no legacy manager counts as score 0 through the null-conditional and
            // ??, which gives easy difficulty.
            int score = RivalLegacyManager.GetLegacyManagerForCharacter(rival)?.scores[LegacyScoreType.BaseLegacy] ?? 0;
            // Below 1000 is easy, 1000 to 4999 is medium, and 5000 or more is hard. For example,
            // 4999 gives medium and 5000 gives hard.
            if (score < 1000)
            {
                difficulty = "easy";
            }
            else if (score < 5000)
            {
                difficulty = "medium";
            }
            else
            {
                difficulty = "hard";
            }

            // Leaves the current location before the attack, as VerbAttackRival.ConfirmCombat does.
            Game.Instance.TravelToParentLocation();
            Game.Instance.AttackRival(family, difficulty, location, rival).DLogMultithreadedExceptions();
        }
    }
}
