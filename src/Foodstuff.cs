/*
 * Food item that adds a Nausea buff to the player each time it is eaten and builds its tooltip
 * text from its hunger and wellbeing values. Saving goes through CreateDataRow, which reuses an
 * already-saved row, and DataRow.Extract rebuilds the item on load.
 */
namespace Archmage
{
  /// <summary>
  /// Represents foodstuff that might have been obtained from a slain or harvested Creature.
  /// </summary>
  public class Foodstuff : Food
  {
    public override void Init()
    {
      base.Init();
      // Hunger shows the negated nourishment, so a nourishment of 20 is formatted as -20.
      itemSpecificText = string.Format("{0} Hunger\n{1} Wellbeing", Tag.GoodBadNumberReverse(nourishment * -1), Tag.GoodBadNumber(wellbeing));
      itemSpecificText += "\n" + Tag.Color(Tag.Colors.RedOrange, "Causes Nausea for 24hrs");
    }

    protected override void UseInternal(System.Random random=null)
    {
      base.UseInternal(random);
      Nausea nausea = new Nausea(Game.Instance.player, "Eating raw Foodstuff");
      nausea.source = this;
      Game.Instance.player.AddBuff(nausea);
    }

    protected override void RefreshDescriptionState()
    {
      
    }

    public override ulong CreateDataRow()
    {
      // An item already saved in this pass returns its stored id rather than writing a second row.
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
      {
        return GameSaveSystem.visitedObjects[this];
      }
      Foodstuff.DataRow dataRow = new Foodstuff.DataRow();
      GameSaveSystem.SaveRow(dataRow, this);
      dataRow.SetBaseItemRow(this);
      return dataRow.id;
    }

    public class DataRow : Food.FoodDataRow
    {
      public DataRow()
      {
        this.id = GameSaveSystem.GetNextId();
        this.rowType = typeof (Foodstuff.DataRow).ToString();
      }

      public override Defiance.SaveSystem.ISaveable Extract()
      {
        Foodstuff foodstuff = new Foodstuff();
        this.SetBaseItem(foodstuff);
        // Init runs after SetBaseItem, so the tooltip text uses the restored values.
        foodstuff.Init();
        return foodstuff;
      }
    }
  }
}
