/*
 * Runs one battle. It creates the battle's own context, fills a grid with the player, enemies and
 * props from a layout, tracks objects by team, builds each round's turn order and decides when the
 * battle is over. StartBattle must follow CreateBattle, because it uses the context made there,
 * and it ends by dispatching a BattleStartedRecord. Objects are filed by OnBattleObjectAdded and
 * unfiled by RemoveBattleObject; Dispose removes whatever is left. AP and Ara are recomputed from
 * stats on each player turn, and loot is worked out from kills after a won battle.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Archmage.Combat
{
    public class Battle
    {
        public PlayerTeam playerTeam;
        public EnemyTeam enemyTeam;
        public EnvironmentTeam environmentTeam;
        public Team currentTeam;
        public Context context;
        public TurnOrder turnOrder;
        public int turnsTaken;
        /// <summary>
        /// Lazily takes the first object of the player team and caches it. StartBattle sets player
        /// directly, so the lookup only runs while player is still null.
        /// </summary>
        public BattleObject Player
        {
            get
            {
                if (player == null)
                {
                    player = playerTeam.battleObjects.FirstOrDefault();
                }

                return player;
            }
        }

        public List<BattleObject> Enemies
        {
            get { return enemyTeam.battleObjects; }
        }

        /// <summary>
        /// Everything in battleObjects that is neither the player nor an enemy, which includes
        /// environment-team objects. A new list is built on each read.
        /// </summary>
        public List<BattleObject> Props
        {
            get { return battleObjects.Where(x => x != Player && x.IsNotOneOf(Enemies)).ToList(); }
        }

        /// <summary>
        /// Only the player, filtered out of battleObjects. It stays empty until StartBattle adds
        /// the player to that list.
        /// </summary>
        public List<BattleObject> PlayerSide
        {
            get { return battleObjects.Where(x => x == Player).ToList(); }
        }

        /// <summary>
        /// Every object in the battle, including the player. It grows through OnBattleObjectAdded
        /// and the player add in StartBattle, and shrinks through RemoveBattleObject.
        /// </summary>
        public List<BattleObject> battleObjects = new List<BattleObject>();
        private List<BattleBuff> buffs = new List<BattleBuff>();
        /// <summary>
        /// Defeated objects whose loot rolls CalculateCombatLoot makes.
        /// </summary>
        public List<BattleObject> kills = new List<BattleObject>();
        public bool playerHasFledSuccessfully = false;
        /// <summary>
        /// Scene setup saved on entering battle and put back by TransferContextsOutOfBattle.
        /// </summary>
        private SceneSetup gameSceneSetup;
        private BattleObject player;
        public Inventory loot;
        public BattleGrid grid;
        public BattleTerrain terrain;
        public Patrol patrol;
        /// <summary>
        /// Named integer battle values. StartBattle seeds Moisture and Temperature with
        /// Dictionary.Add, which throws on a key already present, so that seeding can happen only
        /// once per Battle.
        /// </summary>
        public Dictionary<string, int> blackboard = new Dictionary<string, int>();

        /// <summary>
        /// Builds a battle whose context is a child of parentContext and stores the battle in that
        /// context under ValueFunctionMyBattle. The grid and teams do not exist until StartBattle
        /// runs.
        /// </summary>
        public static async Task<Battle> CreateBattle(Context parentContext)
        {
            var battle = new Battle();
            battle.context = new Context(parentContext, "Battle");
            await battle.context.Set<ValueFunctionMyBattle>(battle);
            return battle;
        }

        /// <summary>
        /// Saves the current scene setup, switches to InsideBattle, and reparents the player
        /// character's context under the player battle object's context, so the character's context
        /// chain runs through the battle object during the fight.
        /// </summary>
        private async Task TransferContextsIntoBattle(BattleObject playerBattleObject)
        {
            gameSceneSetup = Game.Instance.sceneSetup;
            Game.Instance.UpdateSceneSetup(SceneSetup.InsideBattle);
            Game.Instance.player.GetOwnerContext().parentContext = playerBattleObject.GetOwnerContext();
        }

        /// <summary>
        /// Undoes TransferContextsIntoBattle by restoring the saved scene setup and reparenting the
        /// character's context to the game's owner context. It relies on gameSceneSetup having been
        /// saved on entry.
        /// </summary>
        public async Task TransferContextsOutOfBattle()
        {
            Game.Instance.UpdateSceneSetup(gameSceneSetup);
            Game.Instance.player.GetOwnerContext().parentContext = Game.Instance.ownerContext;
        }

        /// <summary>
        /// Order matters. The grid exists before enemies and props are placed on its spots, the
        /// player is created and its contexts transferred before any enemy is made, and turnOrder
        /// is created only after all placement, so OnBattleObjectAdded queues no extra turns during
        /// setup. A layout spot missing from the grid logs an error and returns at once, leaving no
        /// turn order and no start record.
        /// </summary>
        public async Task StartBattle(BattleLayout layout, BattleFamily family, BattleTerrain terrain)
        {
            var playerCharacter = Game.Instance.player;
            playerTeam = new PlayerTeam();
            enemyTeam = new EnemyTeam();
            environmentTeam = new EnvironmentTeam();

            this.grid = new BattleGrid(context, this);

            playerHasFledSuccessfully = false;

            player = await BattleObject.CreatePlayer(context);

            await TransferContextsIntoBattle(player);

            BattleObjectManager.HookCharacterToBattleObject(playerCharacter, player);

            // Each archetype's template is fetched once and reused. For example, three spots of
            // the same enemy archetype call GetEnemy only once.
            Dictionary<BattleUnitArchetype, BattleObjectTemplate> cachedEnemyTypes =
                new Dictionary<BattleUnitArchetype, BattleObjectTemplate>();
            Dictionary<BattleObstacleArchetype, BattleObjectTemplate> cachedPropTypes =
                new Dictionary<BattleObstacleArchetype, BattleObjectTemplate>();

            foreach (BattleLayout.Spot unitSpot in layout.enemies)
            {
                if (!grid.spots.ContainsKey(unitSpot.coordinate))
                {
                    DLogger.Error($"Spot {unitSpot.coordinate} couldn't be found.", ProcessTag.SceneCombat);
                    return;
                }

                BattleUnitArchetype type = unitSpot.unit;

                BattleObjectTemplate enemyTemplate;


                if (!cachedEnemyTypes.ContainsKey(type))
                {
                    enemyTemplate = family.GetEnemy(type);
                    cachedEnemyTypes.Add(type, enemyTemplate);
                }
                else
                {
                    enemyTemplate = cachedEnemyTypes[type];
                }
                
                BattleObject battleObject;
                // An enemy whose template is named Rival Mage gets the primary rival character
                // attached when the context has one. Every other enemy is created without a
                // character.
                var primaryRival = await context.Get<ValueFunctionTargetPrimaryRival, Character>();
                if (primaryRival != null && enemyTemplate.GetName(context) == "Rival Mage")
                {
                    CharacterComponent characterComponent = new CharacterComponent(primaryRival);

                    battleObject = await BattleObjectManager.Create(enemyTemplate, context, characterComponent)
                        .DLogMultithreadedExceptions();
                }
                else
                {
                    battleObject = await BattleObjectManager.Create(enemyTemplate, context)
                        .DLogMultithreadedExceptions();
                }

                await grid.spots[unitSpot.coordinate].AddBattleObject(battleObject);
            }

            foreach (BattleLayout.Spot unitSpot in layout.obstacles)
            {
                if (!grid.spots.ContainsKey(unitSpot.coordinate))
                {
                    DLogger.Error($"Spot {unitSpot.coordinate} couldn't be found.", ProcessTag.SceneCombat);
                    return;
                }

                BattleObstacleArchetype type = unitSpot.obstacle;

                BattleObjectTemplate propTemplate;
                if (!cachedPropTypes.ContainsKey(type))
                {
                    propTemplate = terrain.GetProp(type);
                    cachedPropTypes.Add(type, propTemplate);
                }
                else
                {
                    propTemplate = cachedPropTypes[type];
                }

                BattleObject battleObject = await BattleObjectManager.Create(propTemplate, context);

                await grid.spots[unitSpot.coordinate].AddBattleObject(battleObject);
            }

            // The player joins its team and battleObjects directly, not through a spot, so it has
            // no position; RemoveBattleObject allows for that.
            playerTeam.Add(player);
            battleObjects.Add(player);
            blackboard.Add("Moisture", terrain.defaultMoisture);
            blackboard.Add("Temperature", terrain.defaultTemperature);

            this.terrain = terrain;

            // The order is not fixed here. It is produced by GenerateTurnOrder from the teams.
            turnOrder = new TurnOrder(GenerateTurnOrder);

            // The start record goes out last, once every object is placed and the turn order
            // exists.
            var record = new BattleStartedRecord(this);
            await record.RecordAndDispatch(context);
        }

        /// <summary>
        /// Files an object just placed on spot. It adds the object to battleObjects, tells the
        /// object its spot, and sorts it by its template's starting team. Only Enemy and
        /// Environment are sorted; any other team string leaves the object outside both team lists.
        /// Once turnOrder exists, a corpse that is also an environment object gets two turns
        /// queued, one from each branch.
        /// </summary>
        public void OnBattleObjectAdded(BattleObject battleObject, GridSpot spot)
        {
            battleObjects.Add(battleObject);
            battleObject.OnAddToSpot(spot);

            if (battleObject.template.GetStartingTeam() == "Enemy")
            {
                enemyTeam.Add(battleObject);
            }
            else if (battleObject.template.GetStartingTeam() == "Environment")
            {
                environmentTeam.Add(battleObject);

                // Environment objects and corpses added mid-battle also get a turn queued at once
                // in the current order. During StartBattle turnOrder is still null, so nothing is
                // queued then; the first round takes the environment team from its generator.
                turnOrder?.AddEvent(new TurnStarted(battleObject));
                turnOrder?.AddTurnFor(battleObject);
                turnOrder?.AddEvent(new TurnEnded(battleObject));
            }

            if (battleObject.IsCorpse())
            {
                turnOrder?.AddEvent(new TurnStarted(battleObject));
                turnOrder?.AddTurnFor(battleObject);
                turnOrder?.AddEvent(new TurnEnded(battleObject));
            }
        }

        /// <summary>
        /// Reverses OnBattleObjectAdded. It clears the object's spot, drops it from battleObjects
        /// and its starting team, marks it removed and detaches its context from its parent. Turns
        /// already queued in turnOrder are not touched here.
        /// </summary>
        public void RemoveBattleObject(BattleObject battleObject)
        {
            PositionComponent position = battleObject.Get<PositionComponent>();

            // A missing position is logged as minor and removal goes on, so the lists are always
            // cleaned. The player stands beside the grid and has none.
            if (position == null)
            {
                if (battleObject != player)
                    DLogger.Error($"Tried to remove BattleObject without a current spot", ErrorSeverity.Minor,
                        ProcessTag.SceneCombat);
            }
            else
            {
                position.RemoveFromCurrentSpot();
            }

            battleObjects.Remove(battleObject);
            string team = battleObject.template.GetStartingTeam();

            if (team == "Enemy")
            {
                enemyTeam.Remove(battleObject);
            }
            else if (team == "Environment")
            {
                environmentTeam.Remove(battleObject);
            }

            battleObject.hasBeenRemoved = true;
            battleObject.context.parentContext = null;
        }

        /// <summary>
        /// Fills one round in fixed phase order: round start, the player's turn, each enemy in list
        /// order, then each environment object. Every turn is wrapped in TurnStarted and TurnEnded
        /// events, and only the player's turn is blocking. For example, a player, two enemies and
        /// one environment object give RoundStarted, three phase events and four turns.
        /// </summary>
        public void GenerateTurnOrder(TurnOrder turnOrder)
        {
            turnOrder.AddEvent(new RoundStarted(this));
            
            turnOrder.AddEvent(new PlayerPhaseStarted(this));
            turnOrder.AddEvent(new TurnStarted(this.Player));
            turnOrder.AddBlockingTurnFor(this.Player);
            turnOrder.AddEvent(new TurnEnded(this.Player));

            turnOrder.AddEvent(new EnemyPhaseStarted(this));
            foreach (BattleObject enemy in Enemies)
            {
                turnOrder.AddEvent(new TurnStarted(enemy));
                turnOrder.AddTurnFor(enemy);
                turnOrder.AddEvent(new TurnEnded(enemy));
            }

            turnOrder.AddEvent(new EnvironmentPhaseStarted(this));
            foreach (var battleObject in environmentTeam.battleObjects)
            {
                turnOrder.AddEvent(new TurnStarted(battleObject));
                turnOrder.AddTurnFor(battleObject);
                turnOrder.AddEvent(new TurnEnded(battleObject));
            }
        }

        /// <summary>
        /// Checks run in this order: a BattleOverRecord already in the battle strand, no enemies
        /// left, all enemies dead, the player dead, then a successful flee. The strand lookup waits
        /// on .Result because this method is synchronous.
        /// </summary>
        public bool IsCombatFinished()
        {
            if (context.Get<ValueFunctionBattleStrand, BattleStrand>().Result.battleRecords.OfType<BattleOverRecord>()
                    .FirstOrDefault() != null)
            {
                return true;
            }
            
            if (Enemies.Count <= 0)
            {
                return true;
            }

            if (Enemies.All(x => x.IsDead()))
            {
                return true;
            }

            if (Player.IsDead())
            {
                return true;
            }

            if (playerHasFledSuccessfully)
                return true;

            return false;
        }

        /// <summary>
        /// Returns the first BattleOverRecord in the strand, or null while the battle has not been
        /// declared over.
        /// </summary>
        public BattleOverRecord GetBattleOverRecord()
        {
            var battleOverRecord = context.Get<ValueFunctionBattleStrand, BattleStrand>().Result.battleRecords.OfType<BattleOverRecord>()
                .FirstOrDefault();
            return battleOverRecord;
        }

        /// <summary>
        /// Friendship is plain team equality, and AreEnemies is its exact opposite, so an object
        /// always counts as its own friend.
        /// </summary>
        public bool AreFriends(BattleObject a, BattleObject b)
        {
            if (a.team == b.team) return true;

            return false;
        }

        public bool AreEnemies(BattleObject a, BattleObject b)
        {
            if (a.team == b.team) return false;

            return true;
        }

        /// <summary>
        /// However the battle ended, the result is PlayerWon if the player is alive and PlayerDied
        /// otherwise. A successful flee therefore records PlayerWon.
        /// </summary>
        public async Task<bool> CheckBattleOver(Context context)
        {
            if (IsCombatFinished())
            {
                BattleResult result = Player.IsAlive() ? BattleResult.PlayerWon : BattleResult.PlayerDied;

                await context.RecordAndDispatch(new BattleOverRecord(result));
                return true;
            }

            return false;
        }

        /// <summary>
        /// AP and Ara are computed before turnsTaken is incremented, so the first player turn uses
        /// round 0. For example, on the third turn numRounds is 2.
        /// </summary>
        public async Task OnPlayerTurn()
        {
            await HandleAP(Player, context, turnsTaken);
            await HandleAra(Player, context, turnsTaken);
            turnsTaken++;
        }

        public GridSpot GetGridSpot(int x, int y)
        {
            var pos = new Vector3Int(x, y);
            return grid.GetSpotAtPosition(pos);
        }

        public GridSpot GetRandomEmptyGridSpot()
        {
            // Only spots that are not blocked are candidates for the pick.
            var randomSpot = GetAllGridSpots().Where(x => !x.IsBlocked()).ChooseOne();

            return randomSpot;
        }

        public List<GridSpot> GetAllGridSpots()
        {
            return grid.GetAllSpots();
        }

        /// <summary>
        /// Sets AP toward a target instead of adding a fixed gain. Base AP is startingAP plus
        /// apIncrease per round minus penaltyAP, capped at maxAP; bonus AP, capped at MaxBonusAP,
        /// is then added on top, so the total can pass maxAP. Only the difference from the current
        /// AP goes to AdjustAP, so leftover AP does not pile up. Example: starting 3, increase 1,
        /// round 2, penalty 0, max 4, bonus 2 with bonus max 1, current 1. Then newAP is min(5, 4)
        /// = 4, the target is 5 and the delta is 4.
        /// </summary>
        private async Task HandleAP(BattleObject battleObject, Context context, int numRounds)
        {
            // Each stat is read for the battle object and for its character when it has a
            // CharacterComponent; otherwise null is passed as the character.
            var startingAP = Stats.Get<StartingAP>(battleObject, battleObject.Get<CharacterComponent>()?.character, context);
            var apIncrease = Stats.Get<APIncrease>(battleObject, battleObject.Get<CharacterComponent>()?.character, context);
            var maxAP = Stats.Get<MaxAP>(battleObject, battleObject.Get<CharacterComponent>()?.character, context);
            var penaltyAP = Stats.Get<PenaltyAP>(battleObject, battleObject.Get<CharacterComponent>()?.character, context);
            var bonusAP = Stats.Get<BonusAP>(battleObject, battleObject.Get<CharacterComponent>()?.character, context);
            var bonusAPMax = Stats.Get<MaxBonusAP>(battleObject, battleObject.Get<CharacterComponent>()?.character, context);

            int newAP = Mathf.Min(startingAP + apIncrease * numRounds - penaltyAP, maxAP);
            bonusAP = Mathf.Min(bonusAP, bonusAPMax);

            int deltaAP = newAP + bonusAP - battleObject.ap;

            await battleObject.AdjustAP(deltaAP, context);
        }

        /// <summary>
        /// Unlike AP, Ara accumulates. The gain grows each round, is capped at maxAraGain, then
        /// trimmed so the total stays within maxAra. If Ara already exceeds maxAra, the gain turns
        /// negative and pulls it down. Example: ara 5, startingAra 2, increase 1, round 3, penalty
        /// 0, maxAraGain 4, maxAra 8. The gain 5 is capped to 4, and 5 + 4 is over 8, so the gain
        /// becomes 3.
        /// </summary>
        private async Task HandleAra(BattleObject battleObject, Context context, int numRounds)
        {
            var startingAra = Stats.Get<StartingAra>(battleObject, battleObject.Get<CharacterComponent>()?.character, context);
            var araIncrease = Stats.Get<AraIncrease>(battleObject, battleObject.Get<CharacterComponent>()?.character, context);
            var penaltyAra = Stats.Get<PenaltyAra>(battleObject, battleObject.Get<CharacterComponent>()?.character, context);
            var maxAra = Stats.Get<MaxAra>(battleObject, battleObject.Get<CharacterComponent>()?.character, context);
            var maxAraGain = Stats.Get<MaxAraGain>(battleObject, battleObject.Get<CharacterComponent>()?.character, context);
            
            // On the first turn, Ara left from earlier is cleared before the gain is worked out.
            if (numRounds == 0)
            {
                battleObject.ara = 0;
            }

            int araGain = startingAra + araIncrease * numRounds - penaltyAra;

            if (araGain > maxAraGain)
            {
                araGain = maxAraGain;
            }

            if (battleObject.ara + araGain > maxAra)
            {
                araGain = maxAra - battleObject.ara;
            }

            await battleObject.AdjustAra(araGain, context);
        }

        public void KillPatrol()
        {
            // With no patrol set, this does nothing.
            patrol?.Kill();
        }

        /// <summary>
        /// Loot is cleared first. Then every object goes through RemoveBattleObject, iterating over
        /// a copy because removal shrinks battleObjects and changing a list during foreach would
        /// throw. Triggers tied to the battle context are disposed last.
        /// </summary>
        public void Dispose()
        {
            loot = null;
            
            foreach (BattleObject battleObject in battleObjects.ToList())
            {
                RemoveBattleObject(battleObject);
            }

            TriggerManager.Dispose(context);
        }

        /// <summary>
        /// loot is always replaced, so after a loss it is an empty inventory rather than null. The
        /// method expects the BattleOverRecord to exist already. On a win, each kill adds its gold
        /// when the d100 roll is at or below its drop chance. If nothing dropped, RandomRange(25,
        /// 50) supplies the gold instead, all in one Purse. Example: kills with chances 50 and 100
        /// and gold 10 and 20, rolling 70 and 30, yield a purse of 20.
        /// </summary>
        public void CalculateCombatLoot()
        {
            loot = new Inventory()
            {
                autoExpandSlots = true,
                minSlots = 0,
                allowDragAndDrop = false,
                onlyFullColumns = false
            };

            int lootGoldAmount = 0;

            if (GetBattleOverRecord().battleResult != BattleResult.PlayerWon)
            {
                return;
            }

            foreach (BattleObject deadGuy in kills)
            {
                if (Defiance.utility.d100() <= deadGuy.template.GetLootChanceDrop())
                {
                    lootGoldAmount += deadGuy.template.GetLootGold();
                }
            }

            if (lootGoldAmount <= 0)
            {
                lootGoldAmount = utility.RandomRange(25, 50);
            }

            loot.Add(new Purse(lootGoldAmount));
        }

        /// <summary>
        /// Makes a child of sourceContext, then copies the battle object, spot, buff, spell and
        /// caster from context's My slots into the child's Target slots. Damage and item keep the
        /// same slot. Null values are skipped, so those slots are not set on the child.
        /// </summary>
        public static async Task<Context> CreateSplitContext(Context sourceContext, Context context, string reason)
        {
            var childContext = sourceContext.CreateChildContext(reason);

            await CopyOver<ValueFunctionMyBattleObject, ValueFunctionTargetBattleObject, BattleObject>(childContext, context);
            await CopyOver<ValueFunctionMyBattleSpot, ValueFunctionTargetBattleSpot, GridSpot>(childContext, context);
            await CopyOver<ValueFunctionMyBattleBuff, ValueFunctionTargetBattleBuff, BattleBuff>(childContext, context);
            await CopyOver<ValueFunctionMySpell, ValueFunctionTargetSpell, Spell>(childContext, context);
            await CopyOver<ValueFunctionMyCaster, ValueFunctionTargetCaster, Character>(childContext, context);
            await CopyOver<ValueFunctionTargetDamage, Damage>(childContext, context);
            await CopyOver<ValueFunctionTargetItem, Item>(childContext, context);

            return childContext;
        }

        /// <summary>
        /// Reads the value under SOURCE from context and, only when it is not null, sets it into
        /// childContext under COPY.
        /// </summary>
        private static async Task CopyOver<SOURCE, COPY, VALUE>(Context childContext, Context context)
            where SOURCE : ValueFunctionBase
            where COPY : ValueFunctionBase
        {
            var value = await context.Get<SOURCE, VALUE>();

            if (value != null)
            {
                await childContext.Set<COPY>(value);
            }
        }

        /// <summary>
        /// Same as the three-parameter overload, except the value keeps its slot: it goes into
        /// childContext under SOURCE.
        /// </summary>
        private static async Task CopyOver<SOURCE, VALUE>(Context childContext, Context context)
            where SOURCE : ValueFunctionBase
        {
            var value = await context.Get<SOURCE, VALUE>();

            if (value != null)
            {
                await childContext.Set<SOURCE>(value);
            }
        }
    }
}
