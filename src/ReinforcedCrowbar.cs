/*
 * Makes a stronger Crowbar. The Crowbar constructor runs first, then this one overrides the text,
 * value, break chance, name, id and help text. Its row class derives from Crowbar.DataRow but
 * records its own type, so Extract builds a ReinforcedCrowbar rather than a plain Crowbar.
 */
using Archmage;
using System;

namespace Archmage
{
    [Serializable()]
    public class ReinforcedCrowbar : Crowbar
    {
        public ReinforcedCrowbar() : base()
        {
            // Benefit comes from Crowbar, so the cost shown follows the base class's rule.
            itemSpecificText = "Bashing in doors costs " + Benefit() + ".";
            baseValue = 500;
            breakChance = 5;
            name = "Reinforced Crowbar";
            id = "ReinforcedCrowbar";
            helpText = "A sturdy, metal bar for occasions where you can't find your keys. Reinforced to reduce chance of breaking on use.";
        }

        override protected string GetDesignDataName()
        {
            return "ReinforcedCrowbar";
        }

        override public UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            ReinforcedCrowbarDataRow dataRow = new ReinforcedCrowbarDataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseItemRow(this);
            return dataRow.id;
        }

        new public class ReinforcedCrowbarDataRow : Crowbar.DataRow
        {
            public ReinforcedCrowbarDataRow()
            {
                id = GameSaveSystem.GetNextId();
                // This overwrites the rowType set by the Crowbar.DataRow constructor, which runs
                // first.
                rowType = typeof(ReinforcedCrowbarDataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                ReinforcedCrowbar crowbar = new ReinforcedCrowbar();
                this.SetBaseItem(crowbar);
                return crowbar;
            }
        }
    }
}
