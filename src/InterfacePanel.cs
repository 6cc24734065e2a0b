/*
 * Builds the interface settings panel on Awake. It holds one toggle that writes the rival legacies
 * popup setting and saves it.
 */
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
	public class InterfacePanel : MonoBehaviour
	{
		[SerializeField] [GetByTag("ToggleContainer")] private Transform toggleContainer;

		private void Awake()
		{
			// Clears any existing children first, so the container holds only the toggle built
			// here.
			toggleContainer.DestroyAllChildren();
			
			InputSettingsToggle
				.Create(toggleContainer, "Show Rival Legacies Popup", ApplicationMaster.Instance.Settings.showRivalLegaciesPopup)
				.OnToggle += UpdateRivalLegaciesPopupSetting;
		}

		private void UpdateRivalLegaciesPopupSetting(bool value)
		{
			// The setting is saved on every change.
			ApplicationMaster.Instance.Settings.showRivalLegaciesPopup = value;
			ApplicationMaster.Instance.Settings.Save();
		}
	}
}
