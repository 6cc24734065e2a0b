/*
 * Obsolete TooltipBase subclass that adds two tagged container references and no behavior. All
 * creation and positioning come from TooltipBase.
 */
using System;
using Archmage.Combat;
using Archmage.DataStructure;
using Archmage.Utility.Unity;
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.UI
{
	[Obsolete]
	public class TooltipSpellBattle : TooltipBase
	{
		#region Components

		[GetByTag("ExtraBlockContainer")]
		[SerializeField]
		private Transform extraBlockContainer;

		[GetByTag("EffectsContainer")]
		[SerializeField]
		private Transform effectsContainer;

		#endregion

	}
}
