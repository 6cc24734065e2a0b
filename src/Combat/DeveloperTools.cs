/*
 * Console commands, exposed through QFSW.QC attributes, for driving combat by hand: starting
 * battles, dispatching turn records, dealing damage, adding buffs, spawning units, equipping gear
 * and ending or winning a fight. Nearly every command reads the static SceneCombat.battle, so it
 * needs a battle in progress; only PrintBattleState and ListBuffs check for null. Commands that
 * change the battle share one pattern: start a new battle strand on the battle's shared context,
 * make the change, then build a GeneralPurposeRenderer on that same context and call Init before
 * Execute. Interactive commands return IEnumerator<ICommandAction> and yield MultilineChoice
 * prompts whose callbacks assign locals that the code after each yield reads.
 */
using Archmage.DataStructure;
using Defiance;
using QFSW.QC;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace Archmage.Combat {
    /// <summary>
    /// Every command below is registered with "Combat." in front of its method name.
    /// </summary>
    [QFSW.QC.CommandPrefix("Combat.")]
    public static class DeveloperTools {
        [Command]
        public static void StartBattleFromTemplate(string guid) {
            BattleManager.GetBattleTemplateById(guid).CreateAndStartBattle().DLogMultithreadedExceptions();
        }

        [Command]
        public static async void NewPlayerCombatTurn() {
            await new NewTurnStartedRecord() { target = SceneCombat.battle.Player }.Dispatch();
        }

        [Command]
        public static async void EndPlayerCombatTurn() {
            TurnEndedRecord record = new TurnEndedRecord { target = SceneCombat.battle.Player };
            // The turn-ended record is dispatched first, then the same record is passed to the
            // player's buff turn-end processing; if the player has no BuffComponent, the
            // null-conditional gives null and the ?? awaits a completed task instead.
            await record.Dispatch();
            await (record.target.Get<BuffComponent>()?.ProcessTurnEnd(record, "QC EndPlayerCombatTurn") ??
                Task.CompletedTask);
        }

        [Command]
        public static async void DamagePlayerBattleObject(int amount) {
            BattleObject playerBattleObject = SceneCombat.battle.Player;
            Archmage.DataStructure.Context context = SceneCombat.battle.context;
            await context.StartNewBattleStrand();
            HealthComponent playerHealth = playerBattleObject.Get<HealthComponent>();
            // The player is both the source and the target of this physical damage, so no second
            // unit is needed.
            Damage damage = new Damage(amount, DamageType.Physical, playerBattleObject, playerBattleObject,
             context, "attacked");
            // Whatever CalculateDamage does to the given amount happens before ReceiveDamage
            // applies the damage to the player's health.
            await damage.CalculateDamage(context);
            await playerHealth.ReceiveDamage(damage, context);

            // The renderer is built on the same context the damage went through, and Init must
            // finish before Execute.
            GeneralPurposeRenderer renderer = new GeneralPurposeRenderer(context);
            await renderer.Init();
            await renderer.Execute();
        }

        [Command]
        public static void PrintBattleState() {
            Battle battle = SceneCombat.battle;
            if(battle == null) {
                Debug.LogError("No Battle in progress");
                return;
            }
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("");
            builder.AppendLine("-----------");
            // Rows are the outer loop, so each printed line is one grid row. For example, a 3x2
            // grid prints two lines such as "|x| | |". The separator line has a fixed width and is
            // not sized to the grid.
            for(int y = 0; y < battle.grid.gridDimensions.y; y++) {
                string line = "|";
                for(int x = 0; x < battle.grid.gridDimensions.x; x++) {
                    // Spots are looked up with z = 0, and an "x" means at least one battle object
                    // is there, whatever their number.
                    if(battle.grid.spots[new Vector3Int(x, y, 0)].battleObjectsHere.Count > 0) {
                        line += "x|";
                    } else {
                        line += " |";
                    }
                }
                builder.AppendLine(line);
                builder.AppendLine("-----------");
            }
            Debug.Log(builder);
        }

        [Command]
        public static void ListBuffs() {
            Battle battle = SceneCombat.battle;
            if(battle == null) {
                Debug.LogError("No Battle in progress");
                return;
            }
            StringBuilder builder = new StringBuilder();

            builder.AppendLine();
            foreach(BattleObject combatant in battle.battleObjects) {
                // The name is appended without a line break, so the first buff or "none" shares
                // its line. For example, "Goblin: \t-Poison" is followed by further buffs on their
                // own lines.
                builder.Append(combatant.name + ": ");
                BuffComponent buffs = combatant.Get<BuffComponent>();
                // A unit with no BuffComponent and a unit with an empty buff list both print
                // "none".
                if(buffs == null) {
                    builder.AppendLine("none");
                    continue;
                }
                if(buffs.buffs.None()) {
                    builder.AppendLine("none");
                    continue;
                }

                foreach(BattleBuff buff in buffs.buffs) {
                    builder.AppendLine("\t-" + buff.name);
                }
            }

            Debug.Log(builder.ToString());
        }

        [Command]
        public static void Close() {
            // Wait blocks until the PlayerRan battle-over record has been recorded and dispatched,
            // and only then does the scene leave combat.
            SceneCombat.battle.context.RecordAndDispatch(new BattleOverRecord(BattleResult.PlayerRan)).
                Wait();
            SceneCombat.instance.FinishAndLeaveCombat();
        }

        [Command]
        public static IEnumerator<ICommandAction> AddBuffToPlayer(int stacks = 1, string buffGuid = "") {
            Battle battle = SceneCombat.battle;
            // With no guid given, a sorted list of buff names is shown, and the chosen name is
            // turned into a guid before the enumerator resumes at ApplyBuff.
            if(buffGuid == "") {
                List<string> buffNames = BattleBuffManager.GetAllBuffNames().OrderBy(x => x).ToList();
                yield return new MultilineChoice<string>(buffNames, x => buffGuid = BattleBuffManager.GetBuffByName(x));
            }
            ApplyBuff(battle.Player, buffGuid, stacks).Wait();
        }

        [Command]
        public static IEnumerator<ICommandAction> AddBuffToEnemy(int stacks = 1, string buffGuid = "") {
            Battle battle = SceneCombat.battle;
            if(buffGuid == "") {
                List<string> buffNames = BattleBuffManager.GetAllBuffNames().OrderBy(x => x).ToList();
                yield return new MultilineChoice<string>(buffNames, x => buffGuid = BattleBuffManager.GetBuffByName(x));
            }

            // Keys join each enemy's name with its grid position, so enemies with the same name
            // can still be told apart; ToDictionary throws if two keys still match.
            Dictionary<string, BattleObject> enemies = battle.Enemies.ToDictionary(x =>
                x.GetName() + " " + x.Get<PositionComponent>().currentSpot.position.ToString(), x => x);
            // The first enemy is only a default, and the selection callback overwrites it.
            BattleObject enemy = battle.Enemies.FirstOrDefault();
            yield return new MultilineChoice<string>(enemies.Keys.ToList(), x => enemy = enemies[x]);
            ApplyBuff(enemy, buffGuid, stacks).Wait();
        }

        /// <summary>
        /// Despite the parameter name, AddBuffToPlayer also passes the player here; the target must
        /// have a BuffComponent.
        /// </summary>
        static async Task ApplyBuff(BattleObject enemy, string buffGuid, int stacks) {
            Battle battle = SceneCombat.battle;
            await battle.context.StartNewBattleStrand();
            await enemy.Get<BuffComponent>().AddBuffByID(buffGuid, stacks);
            GeneralPurposeRenderer gpr = new GeneralPurposeRenderer(battle.context);
            await gpr.Init();
            await gpr.Execute();
        }

        [Command]
        public static void EquipWeaponByGuid(string guid) {
            Weapon weapon = Weapon.CreateWeapon(guid, Game.Instance.ownerContext);
            // The inventory must accept the weapon before it is equipped, so a full inventory
            // throws and nothing is equipped.
            bool hadEnoughRoom = Game.Instance.player.inventory.Add(weapon);
            if(hadEnoughRoom) {
                Game.Instance.player.Equip(weapon);
            } else {
                throw new Exception("Could not equip the weapon; did not have enough space in the player's " +
                 "inventory to store it.");
            }
        }

        [Command]
        public static void EquipArmorByGuid(string guid) {
            // Unlike weapons, armor creation takes the shared random source as well as the guid.
            Armor armor = Armor.CreateArmor(utility.random, guid, Game.Instance.ownerContext);
            bool hadEnoughRoom = Game.Instance.player.inventory.Add(armor);
            if(hadEnoughRoom) {
                Game.Instance.player.Equip(armor);
            } else {
                throw new Exception("Could not equip the armor; did not have enough space in the player's " +
                 "inventory to store it.");
            }
        }

        [Command]
        public static async void SpawnBattleObject(string templateGuid, int x, int y) {
            Battle battle = SceneCombat.battle;
            await battle.context.StartNewBattleStrand();
            BattleObject unit = await BattleObjectManager.Create(BattleObjectManager.GetTemplate(templateGuid),
                SceneCombat.battle.context);
            // The unit is created on the battle context first and then placed on the spot at (x,
            // y).
            await SceneCombat.battle.GetGridSpot(x, y).AddBattleObject(unit);
            GeneralPurposeRenderer gpr = new GeneralPurposeRenderer(battle.context);
            await gpr.Init();
            await gpr.Execute();
        }

        [Command]
        public static IEnumerator<ICommandAction> SpawnBattleObject() {
            // Templates are grouped by race, then by display name, and map to a guid.
            Dictionary<string, Dictionary<string, string>> templates = new Dictionary<string,
             Dictionary<string, string>>();
            
            foreach(BattleObjectTemplate template in BattleObjectManager.templates) {
                // Each template's name is resolved with its own fresh child of the owner context.
                string name = template.GetName(Game.Instance.ownerContext.CreateChildContext("Spawned Battle Object"));
                string guid = template.GetGuid();
                string race = template.GetRace();
                // Templates without a race are listed under "Other".
                if(race.IsEmpty()) {
                    race = "Other";
                }
                if(!templates.ContainsKey(race)) {
                    templates.Add(race, new Dictionary<string, string>());
                }
                // A name already used within a race gets its guid appended. For example, a second
                // "Goblin" becomes "Goblin (guid)".
                if(templates[race].ContainsKey(name)) {
                    name += " (" + guid + ")";
                }
                templates[race].Add(name, guid);
            }

            Debug.Log("Pick race: ");
            string selectedRace = "";
            yield return new MultilineChoice<string>(templates.Keys, x => selectedRace = x);
            Debug.Log("Pick unit: ");
            string templateGuid = "";
            yield return new MultilineChoice<string>(templates[selectedRace].Keys, x => templateGuid = templates[selectedRace][x]);
            // The unit goes to a random empty spot. The async overload is called without awaiting,
            // so this enumerator ends before the spawn and render complete.
            GridSpot position = SceneCombat.battle.GetRandomEmptyGridSpot();
            SpawnBattleObject(templateGuid, position.position.x, position.position.y);
        }

        [Command]
        public static async void StartNextRound() {
            await SceneCombat.instance.StartNewRound();
        }

        [Command]
        public static async Task KillAllEnemies() {
            Battle battle = SceneCombat.battle;
            await battle.context.StartNewBattleStrand();

            // The filtered enemies are copied to a list before any Die call starts, each dies with
            // its own context, and WaitAll blocks until every death task finishes.
            Task.WaitAll(battle.Enemies.Where(enemy => enemy.Get<HealthComponent>() != null).ToList().Select(enemy =>
                enemy.Get<HealthComponent>().Die(enemy.context)).ToArray());

            GeneralPurposeRenderer gpr = new GeneralPurposeRenderer(battle.context);
            await gpr.Init();
            await gpr.Execute();

            // After rendering, a turn is processed on a child context so that the battle reacts to
            // the emptied enemy side.
            await SceneCombat.instance.ProcessTurn(battle.context.CreateChildContext("All Enemies Killed"));
        }

        [Command]
        public static async void Win() {
            // Win only runs KillAllEnemies and adds no victory handling of its own.
            await KillAllEnemies();
        }
    }
}
