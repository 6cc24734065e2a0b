/*
 * An item that calls one captain's ship from its home port to the player. It works only where
 * water next to the player has a water path to the home port. On the hex map it first switches
 * scene and summons once loading ends. Summoning moves the captain to the player and opens that
 * captain's trade window. Captain and home port are saved by id and restored in FillReference.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
  public class Glowstone : Item {
    public Character captain;
    public Location homePort;

    public Glowstone() {
      // No new id is drawn during a load.
      if (ApplicationMaster.isLoading) { return; }      
      id = Game.Instance.GetNextId().ToString();
    }

    /// <summary>
    /// The text chosen depends on which of captain and home port are known.
    /// </summary>
    protected override void RefreshDescriptionState() {
      if (captain != null && homePort != null) {
        itemSpecificText = $"Signal {captain.NameEx} to return to {homePort.name}.";
        return;
      }
      if (homePort == null) {
        itemSpecificText = $"Signal {captain.NameEx} to return to...if only I could remember!";
        return;
      }
      itemSpecificText = $"Signal some captain yet to be identified to return to {homePort.name}.";
    }

    protected override void UseInternal(System.Random random = null) {
      var adjacentHexes = Game.Instance.player.currentLocation.GetAdjacentWaterHexes();
      if (adjacentHexes.Count == 0) {
        Game.Instance.Notice("You must be next to water to use this.");
        return;
      }
      
      // Iterates backwards so RemoveAt doesn't shift entries still to be checked.
      for (int i = adjacentHexes.Count - 1; i >= 0; i--) {
        var path = Game.Instance.world.FindWaterPath(adjacentHexes[i], homePort);
        if (path == null || path.Count <= 0) {
          adjacentHexes.RemoveAt(i);
        }
      }

      if (adjacentHexes.Count == 0) {
        Game.Instance.Notice($"{captain.FirstName}'s ship is unable to reach this water from {homePort.name}");
        return;
      }

      // From the hex map, the summon waits until the exploration scene has finished loading.
      if (Game.Instance.sceneSetup == SceneSetup.HexMap) {
        HUDController.Instance.LoadSceneSetupComplete += SummonCaptain;
        HUDController.Instance.ChangeSceneSetup(SceneSetup.HexExploration);
      } else {
        SummonCaptain();
      }
    }

    /// <summary>
    /// The captain is moved and made the current NPC before the trade window opens, so the window
    /// has that captain in place.
    /// </summary>
    private void SummonCaptain() {
      captain.Visit(Game.Instance.player.currentLocation, false);
      Game.Instance.SetCurrentNPC(captain);
      WindowTradeBuilderShipCaptain tradeBuilder = new WindowTradeBuilderShipCaptain();
      tradeBuilder.showStartMenu = Game.Instance.player.currentLocation.ShowStartMenu;
      tradeBuilder.captain = captain;
      Game.Instance.player.currentLocation.tradeBuilder = tradeBuilder;
      HUDController.Instance.ShowWindowTrade();
    }
    #region Serialization
    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this)) {
        return GameSaveSystem.visitedObjects[this];
      }
      
      DataRow data = new DataRow();
      GameSaveSystem.SaveRow(data, this);
      data.SetBaseItemRow(this);
      
      data.captainId = captain?.CreateDataRow() ?? 0;
      data.homePortId = homePort?.CreateDataRow() ?? 0;
      return data.id;
    }

    public override void FillReference(BaseDataRow row) {
      base.FillReference(row);
      DataRow data = row as DataRow;
      captain = GameSaveSystem.GetById(data.captainId) as Character;
      homePort = GameSaveSystem.GetById(data.homePortId) as Location;
    }

    public class DataRow : ItemDataRow {
      public ulong captainId;
      public ulong homePortId;

      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DataRow).ToString();
      }

      public override ISaveable Extract() {
        Glowstone instance = new Glowstone();
        SetBaseItem(instance);
        return instance;
      }
    }
    #endregion
  }
}
