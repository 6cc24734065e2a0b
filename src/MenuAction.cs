using UnityEngine;

namespace Archmage {
public class MenuAction
{
    #region Not Overridable
    public int cost;

    #endregion

    #region Overridable
    public virtual void OnClick()
    {
    }

    public string actionName = "";
    public string iconPath = "Textures/icons/";
    public string iconName = "";
    public virtual string description { get; set; } = "";
    /// <summary>
    /// When false the dialog does not proceed after the click.
    /// </summary>
    public bool autoCloseMenu = true; // set to false if you don't want the dialog to proceed.
    public bool updateDescriptionOnClick = true;

    #endregion

}
}
