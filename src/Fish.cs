/*
 * Models a caught fish whose value and grind yield come from its species and a rolled weight. The
 * species constructor rolls the weight from the species' weighted options and sets skill, id and
 * text. The parameterless constructor serves loading: Extract runs Initialize before species is
 * known, and FillReference runs it again once species is restored.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
  public class Fish : Food {
    public FishSpecies species;
    public float fishweight;

    /// <summary>
    /// During a load, species is not yet filled, so Initialize is deferred. Extract calls it while
    /// species is still null, and FillReference again once species is filled, for its icon.
    /// </summary>
    public Fish() {
      name = $"Fish";
      if (ApplicationMaster.isLoading) { return; }
      Initialize();
    }

    public Fish(FishSpecies species) {
      name = $"Fish";
      this.species = species;
      fishweight = species.possibleWeights.ChooseOneWeighted();
      name = species.name;
      skillRequired = species.minSkill;
      // Shown skill is half the real requirement, e.g. 10 gives 5.
      knownSkillRequired = skillRequired / 2;
      // The id joins name and weight, so two fish of one species with equal weight share an id.
      id = $"FISH{GetName()}{fishweight}";
      Initialize();
      itemSpecificText =
        $"{Tag.Skill($"Fishing Skill: {species.minSkill}")}\nWeight: {Tag.Highlight(fishweight.ToString())}lbs";
    }

    public void Initialize() {
      // Falls back to the default icon while species is unset.
      icon = species?.icon ?? "fish0";
    }

    protected override int GetGoldValueAdditional() {
      // 3.5 lb at 4 gold per pound adds 14 to the base value; the cast drops any fraction.
      return base.GetGoldValueAdditional() + (int) (fishweight * species.valuePerPound);
    }

    public string GetAcquireDescription() {
      RefreshDescriptionState();
      ItemDescriptionBuilder builder = new ItemDescriptionBuilder(this);
      builder.Title().Text(Tag.Skill($"Fishing Skill: {species.minSkill}")).Text("Value: " + Tag.Gold(species.valuePerPound.ToString()) + "/lb");
      return builder.GetDescription();
    }

    public override List<Item> GrindsInto() {
      List<Item> toReturn = new List<Item>();
      // Weight is truncated and raised to at least 1, so a 0.4 lb fish still grinds into
      // FoodPerFish foodstuff.
      int totalWeight = (int) fishweight;
      if (totalWeight < 1) {
        totalWeight = 1;
      }

      toReturn.AddMany(new Foodstuff(), totalWeight * Constants.FoodPerFish);
      return toReturn;
    }

    public override string ToString() {
      return GetName();
    }
    #region Serialization
    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this)) {
        return GameSaveSystem.visitedObjects[this];
      }
      
      DataRow data = new DataRow();
      GameSaveSystem.SaveRow(data, this);
      data.SetBaseItemRow(this);
      data.fishweight = fishweight;
      // The species is saved as its own row and referenced by id, with 0 for none.
      data.speciesId = species?.CreateDataRow() ?? 0;
      return data.id;
    }

    public override void FillReference(BaseDataRow row) {
      base.FillReference(row);
      DataRow data = row as DataRow;
      species = GameSaveSystem.GetById(data.speciesId) as FishSpecies;
      Initialize();
    }

    public class DataRow : FoodDataRow {
      public float fishweight;
      public ulong speciesId;

      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DataRow).ToString();
      }

      public override ISaveable Extract() {
        Fish instance = new Fish();
        SetBaseItem(instance);
        
        instance.fishweight = fishweight;
        instance.Initialize();
        return instance;
      }
    }
    #endregion
  }
}
