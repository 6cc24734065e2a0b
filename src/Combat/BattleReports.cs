/*
 * Builds plain-text debug reports about the battle held in SceneCombat.battle: the grid's
 * traversal and threat damage maps as character grids, plus each object's ability cooldowns. Every
 * report returns "Not in combat" when there is no battle, and the two maps share Display for their
 * layout.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Archmage.Combat
{
    public class BattleReports
    {
        public static string GetTraversalMap()
        {
            Battle battle = SceneCombat.battle;

            if (battle == null)
            {
                return "Not in combat";
            }

            // Cells with no entry print as " _ ", and present values print as the number padded by
            // one space on each side, e.g. 4 becomes " 4 ".
            return Display(battle.grid.traversalDamageMap,
                            battle.grid.gridDimensions.x,
                            battle.grid.gridDimensions.y,
                            x => " " + x + " ", " _ ");
        }

        public static string GetThreatMap()
        {
            Battle battle = SceneCombat.battle;

            if (battle == null)
            {
                return "Not in combat";
            }

            return Display(battle.grid.threatenedDamageMap,
                            battle.grid.gridDimensions.x,
                            battle.grid.gridDimensions.y,
                            x => " " + x + " ", " _ ");
        }

        public static string GetAbilityCooldowns()
        {
            StringBuilder builder = new StringBuilder();

            Battle battle = SceneCombat.battle;
            if (battle == null)
            {
                return "Not in combat";
            }

            // Objects without an ActionComponent get no line at all. Others list every ability,
            // tab-separated, with the remaining cooldown turns in parentheses when above zero,
            // e.g. "Name: A (2)\tB\t".
            foreach (BattleObject obj in battle.battleObjects)
            {
                string abilityCooldowns = "";
                ActionComponent actionComp = obj.Get<ActionComponent>();

                if (actionComp != null)
                {
                    foreach (EnemyAbility ability in actionComp.abilities)
                    {
                        if (ability.turnsOnCooldown > 0)
                        {
                            abilityCooldowns += ability.name + " (" + ability.turnsOnCooldown + ")\t";
                        }
                        else
                        {
                            abilityCooldowns += ability.name + "\t";
                        }
                    }

                    builder.AppendLine(obj.name + ": " + abilityCooldowns);
                }                
            }


            return builder.ToString();
        }

        /// <summary>
        /// Renders a dictionary keyed by grid coordinates as rows of text. The outer loop starts at
        /// depth - 1, so the highest y prints first and y = 0 is the last line, with x increasing
        /// left to right; keys are built with z = 0. Example: width 2, depth 2 and only (0,0) = 3
        /// give " _  _ " and then " 3  _ ".
        /// </summary>
        private static string Display(Dictionary<Vector3Int, int> table, int width, int depth, Func<int, string> Render, string missing = "?")
        {
            StringBuilder builder = new StringBuilder();

            for (int j = depth - 1; j >= 0; j--)
            {
                for (int i = 0; i < width; i++)
                {
                    Vector3Int key = new Vector3Int(i, j);
                    if (!table.ContainsKey(key))
                    {
                        builder.Append(missing);
                        continue;
                    }
                    int x = table[key];

                    builder.Append(Render(x));
                }
                builder.AppendLine();
            }

            return builder.ToString();
        }
    }
}
