/*
 * A battle template: a guid, a budget and enemy template names, with TemplatePath naming their
 * data folder.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Archmage.Bard.Shared
{
	[System.Serializable]
	public class QuestCombatTemplate
	{
		public static readonly string TemplatePath = "Data/BattleTemplates";
		
		public string guid;
		public int budget;
		public List<string> enemyTemplates;
	}
}
