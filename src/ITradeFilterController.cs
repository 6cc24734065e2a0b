/*
 * Raises filterSelected with the chosen menu filter and its button grouping.
 */
using System;

namespace Archmage {
	public interface ITradeFilterController {
		event Action<NPCMenuFilter, NPCMenuFilterButton.Grouping> filterSelected;
	}
}
