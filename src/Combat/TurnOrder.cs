using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    /// <summary>
    /// The queue of turn events and turns for the current round. When it runs empty, the generator
    /// fills in the next round.
    /// </summary>
    public class TurnOrder
    {
        private Action<TurnOrder> generator;
        private Queue<TurnEvent> entries = new Queue<TurnEvent>();

        public TurnOrder(Action<TurnOrder> generator)
        {
            this.generator = generator;
        }

        /// <summary>
        /// Added at the end, so entries added mid-round come after everything already queued.
        /// </summary>
        public void AddEvent(TurnEvent turnEvent)
        {
            entries.Enqueue(turnEvent);
        }

        /// <summary>
        /// The object acts on its own when its turn comes up.
        /// </summary>
        public void AddTurnFor(BattleObject battleObject)
        {
            entries.Enqueue(new Turn(battleObject, false));
        }

        /// <summary>
        /// The turn order stops at this turn until the player ends it.
        /// </summary>
        public void AddBlockingTurnFor(BattleObject battleObject)
        {
            entries.Enqueue(new Turn(battleObject, true));
        }

        /// <summary>
        /// Processes entries up to and including the next turn. Returns false when that turn waits
        /// for the player, true when processing can go straight on.
        /// </summary>
        public async Task<bool> ProcessNext(Context context)
        {
            while (true)
            {
                if (entries.Count == 0)
                {
                    generator(this);
                }

                TurnEvent entry = entries.Dequeue();
                await entry.Process(context);

                if (entry is Turn turn)
                {
                    return !turn.isBlocking;
                }
            }
        }

        private class Turn : TurnEvent
        {
            private BattleObject battleObject;
            public bool isBlocking;

            public Turn(BattleObject battleObject, bool isBlocking)
            {
                this.battleObject = battleObject;
                this.isBlocking = isBlocking;
            }

            /// <summary>
            /// A blocking turn hands out the player's AP and Ara. Enemies count down their
            /// cooldowns, then act on their team's choice; other objects only get their turn
            /// events. Removed objects do nothing.
            /// </summary>
            public override async Task Process(Context context)
            {
                if (isBlocking)
                {
                    Battle battle = await context.Get<ValueFunctionMyBattle, Battle>();
                    await battle.OnPlayerTurn();
                    return;
                }

                if (battleObject.HasBeenRemoved() || !(battleObject.team?.IsEnemy() ?? false))
                {
                    return;
                }

                battleObject.UpdateAbilityCooldowns();
                TurnPossibility possibility = await battleObject.team.GetNextAction(battleObject, context);
                await possibility.Execute(context);
            }
        }
    }
}
