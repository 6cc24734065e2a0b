/*
 * Location scene: on initialization it uses the first recent prisoner whose race can be
 * interrogated, empties the prisoner list and sets up the current location's screen. Each GUI
 * update then retitles the HUD and redraws the location's start menu and stats.
 */
using System.Collections.Generic;

namespace Archmage;

public class SceneLocation : Scene
{
    protected override void InitializeInternal()
    {
        sceneName = "Location";

        if (Game.Instance.recentPrisoners != null)
        {
            foreach (var prisoner in Game.Instance.recentPrisoners)
            {
                if (prisoner.character.Race.interrogate)
                {
                    prisoner.Use();
                    break;
                }
            }
            // The list is replaced whether or not a prisoner was used, so the same prisoners are
            // not handled again on a later initialization.
            Game.Instance.recentPrisoners = new List<Prisoner>();
        }

        Game.Instance.player.currentLocation.BaseSetupScreen();
    }
    
    public override void UpdateGUI()
    {
        HUDController.Instance.SetLocationTitleToCurrentPlayerLocation();
        Game.Instance.player.currentLocation.ShowStartMenu();
        Game.Instance.player.currentLocation.DisplayLocationStats();
    }
}
