/*
 * Holds the game's resource amount multiplier, set either from a named preset through a fixed
 * lookup table or directly as a custom value. Both fields are saved and restored through the save
 * system's row objects.
 */
using System;
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	[Serializable]
	public class ResourceSettings:ISaveable
	{
		[DesignAttribute]
		Dictionary<ResourceAmountPreset, float> presetResourceAmount = new Dictionary<ResourceAmountPreset, float>()
		{
			{ResourceAmountPreset.Fewer, 0.8f},
			{ResourceAmountPreset.Normal, 1f},
			{ResourceAmountPreset.Many, 1.2f},
		};
	 
		public float ResourceAmountMultiplier { get; private set; }

		public ResourceAmountPreset CurrentPreset { get; private set; }

		[ForSerializationOnly]
		ResourceSettings()
		{
			
		}

		public ResourceSettings(ResourceAmountPreset preset)
		{
			SetResourceAmountMultiplierFromPreset(preset);
		}

		public void SetResourceAmountMultiplierFromPreset(ResourceAmountPreset resourceAmountPreset)
		{
			// A preset missing from the table, such as Custom, leaves both properties unchanged;
			// through the public constructor that means the multiplier stays 0.
			if (!presetResourceAmount.ContainsKey(resourceAmountPreset)) return;

			CurrentPreset = resourceAmountPreset;
			ResourceAmountMultiplier = presetResourceAmount[resourceAmountPreset];
		}

		public void SetResourceAmountMultiplierDirectly(float multiplier)
		{
			CurrentPreset = ResourceAmountPreset.Custom;
			ResourceAmountMultiplier = multiplier;
		}
		
		public virtual ulong CreateDataRow()
		{
			// An object already in visitedObjects returns its stored id instead of writing a
			// second row.
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			DataRow row = new DataRow();
			GameSaveSystem.SaveRow(row,this);

			row.ResourceAmountMultiplier = ResourceAmountMultiplier;
			row.CurrentPreset = CurrentPreset;

			return row.id;
		}

		public virtual void FillReference(BaseDataRow row)
		{
			//Do nothing
		}

		public class DataRow : BaseDataRow
		{
			public float ResourceAmountMultiplier;
			public ResourceAmountPreset CurrentPreset;

			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				// Goes through the private constructor; the field initializer still runs there, so
				// the restored object gets the preset table again.
				return new ResourceSettings()
				{
					ResourceAmountMultiplier = ResourceAmountMultiplier,
					CurrentPreset = CurrentPreset,
				};
			}
		}
	}
}
