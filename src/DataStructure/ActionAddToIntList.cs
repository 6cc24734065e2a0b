/*
 * Action that adds an int to an int list. The int is extracted from argument 0 and the list from
 * argument 1, in the order the contract declares them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Defiance;

namespace Archmage.DataStructure
{
	public class ActionAddToIntList : ActionBase
	{
		public ActionAddToIntList()
		{
			contract.label = $"Add an Item to an Int List";
			contract.description = "Adds an item to a int list.";
			
			contract.AddText("Add ");
			contract.AddRequirement<int>("Int");
			contract.AddText(" to ");	
			contract.AddRequirement<List<int>>("List");
			contract.AddText(".");
		}

		public override string GetTypeName()
		{
			return "AddToIntList";
		}
		
		public override async Task Execute(List<Evaluate> args, Context triggerContext)
		{
			var item = await Extract<int>(args, 0, triggerContext);
			var list = await Extract<List<int>>(args, 1, triggerContext);
			
			// Duplicates are appended like any other value; List.Add does no checking.
			list.Add(item);
		}
	}
}
