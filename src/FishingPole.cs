/*
 * Defines a two-handed fishing pole for the weapon slot with a random Fishing bonus. The bonus is
 * picked from 0, 1, 3, 5 or 7, and a bonus of 3 or more also gets a random material prefix in the
 * name. The id and text are built from the name and bonus, and the bonus becomes a permanent stat
 * adjustment. While loading, the constructor stops after setting the slot, so no new random values
 * are rolled.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class FishingPole : Equipment
	{
		public FishingPole()
		{
			slot = Slot.Weapon;
			twoHanded = true;
			// Returning here skips every random roll and the stat adjustment, so a loaded pole
			// gets its values from SetBaseItem instead.
			if (ApplicationMaster.isLoading)
				return;

			List<string> prefixes = new List<string>();
			prefixes.Add("Bone");
			prefixes.Add("Whipwood");
			prefixes.Add("Lightwood");
			prefixes.Add("Darkwood");
			prefixes.Add("Long");
			prefixes.Add("Slender");
			prefixes.Add("Golden");
			prefixes.Add("Silver");
			prefixes.Add("Etched");
			prefixes.Add("Dwarven");
			prefixes.Add("Ancient");
			prefixes.Add("Elvish");
			prefixes.Add("Jungle");
			prefixes.Add("Wormwood");
			prefixes.Add("Glass");
			prefixes.Add("Crystal");

			// Picks one of the values through utility.ChooseWeighted.
			useEffect = utility.ChooseWeighted<int>(new int[] { 0, 1, 3, 5, 7 });
			if (useEffect > 0)
				useEffect = utility.RandomRange((int)useEffect, (int)useEffect);
			// For example, a roll of 5 names the pole "<prefix> Fishing Pole", while 0 or 1 keeps
			// the plain "Fishing Pole".
			if (useEffect >= 3)
				name = utility.ChooseOne(prefixes) + " Fishing Pole";
			else
				name = "Fishing Pole";

            // The id joins GetName() with the bonus, so poles with the same name and bonus share
            // an id.
            id = string.Format("Fishing Pole {0}{1}", GetName(), useEffect);
			buffManager.AddPermanentStatAdjustment(Stat.Fishing, useEffect);

			itemSpecificText = string.Format("<style=skill>Fishing: {0}</style>", Tag.Highlight(useEffect.ToString()));
		}

        public override ulong CreateDataRow()
        {
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

			DataRow data = new DataRow();
			GameSaveSystem.SaveRow(data, this);
			data.SetBaseItemRow(this);
			return data.id;
		}
        public class DataRow : Equipment.EquipmentDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
				FishingPole loadedItem = new FishingPole();
				SetBaseItem(loadedItem);
				return loadedItem;
            }
        }
    }
}
