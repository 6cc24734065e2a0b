/*
 * Hex map scene: each GUI update retitles the HUD to the player's location, and key handling adds
 * keyboard map movement after the base handling.
 */
namespace Archmage;

public class SceneHexMap : Scene
{
    protected override void InitializeInternal()
    {
        sceneName = "HexMap";
    }

    public override void UpdateGUI()
    {
        HUDController.Instance.SetLocationTitleToCurrentPlayerLocation();
    }

    public override void KeyHandler()
    {
        base.KeyHandler();
        HUDController.Instance.hexMapUI.DetectKeyboardMapMovement();
    }
}
