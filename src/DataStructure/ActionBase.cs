/*
 * Base for all actions: subclasses fill the contract in their constructor and override Execute,
 * while the base Execute just throws.
 */
using System;
using System.Collections.Generic;
using Defiance;
using System.Threading.Tasks;
using UnityEngine;

namespace Archmage.DataStructure
{
	public abstract class ActionBase : VECASpecific<ActionContract>
	{
		public virtual async Task Execute(List<Evaluate> args, Context triggerContext)
		{
			throw new Exception("No action set for ActionBase.");
		}
		
		protected ActionBase()
		{
		}
	}
}
