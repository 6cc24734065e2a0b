/*
 * Town scene: while initialized, it listens for menu hover, unselect and action messages. A
 * hovered or unselected building highlights or unhighlights its first visual feature, and the
 * leave-building and change-NPC actions act on the current building. CloseInternal removes the
 * same listeners. Each GUI update retitles the HUD, sets up the current location's screen and
 * shows its start menu and stats.
 */
using Defiance;

namespace Archmage;

public class SceneTown : Scene
{
    protected override void InitializeInternal()
    {
        sceneName = "Town";

        // Callbacks
        Messenger<object>.AddListener(Events.MenuItemHandleHoverOver, MenuItemHandleHoverOver);
        Messenger<object>.AddListener(Events.MenuItemHandleUnselect, MenuItemHandleUnselect);
        // Each listener added here must be removed in CloseInternal with the same method, or
        // messages would keep reaching a closed scene.
        Messenger<string>.AddListener(Events.Action, ProcessCallback);
    }

    public override void UpdateGUI()
    {
        HUDController.Instance.SetLocationTitleToCurrentPlayerLocation();
        Game.Instance.player.currentLocation.BaseSetupScreen();
        Game.Instance.player.currentLocation.ShowStartMenu();
        Game.Instance.player.currentLocation.DisplayLocationStats();
    }

    protected override void CloseInternal()
    {
        // Release event listeners
        Messenger<object>.RemoveListener(Events.MenuItemHandleHoverOver, MenuItemHandleHoverOver);
        Messenger<object>.RemoveListener(Events.MenuItemHandleUnselect, MenuItemHandleUnselect);
        Messenger<string>.RemoveListener(Events.Action, ProcessCallback);
    }

    /// <summary>
    /// Actions are matched as exact strings, and any other action string is ignored.
    /// </summary>
    public void ProcessCallback(string action)
    {
        if (action == "LEAVEBUILDING")
        {
            // The as cast gives null when the player's current location is not a Building, which
            // is logged instead of leaving.
            var building = Game.Instance.player.currentLocation as Building;
            if (building != null)
            {
                building.MenuOptionLeaveBuilding(building);
            }
            else
            {
                DLogger.Error("Tried to leave a null building", _P.UI);
            }
        }

        if (action == "CHANGECURRENTNPC")
        {
            (Game.Instance.player.currentLocation as Building).ShowStartMenu();
        }
    }

    private void MenuItemHandleHoverOver(object payload)
    {
        if (payload == null)
        {
            return;
        }

        // Payloads that are not buildings, and buildings without visual features, produce no
        // highlight; only the first feature is ever highlighted.
        if (payload is Building building)
        {
            if (building.visualFeatureData != null && building.visualFeatureData.Count > 0)
            {
                Messenger<LocationSpriteData>.Broadcast(Events.HighlightVisualElement,
                    building.visualFeatureData[0]);
            }
        }
    }

    private void MenuItemHandleUnselect(object payload)
    {
        if (payload == null)
        {
            return;
        }

        if (payload is Building building)
        {
            if (building.visualFeatureData != null && building.visualFeatureData.Count > 0)
            {
                Messenger<LocationSpriteData>.Broadcast(Events.UnHighlightVisualElement,
                    building.visualFeatureData[0]);
            }
        }
    }
}
