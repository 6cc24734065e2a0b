/*
 * Provides the dialog for founding a town on ruins. A ShowNewTownWindow event opens the panel and
 * remembers the ruins. Confirming applies the typed name and the selected affiliation label,
 * starts building and closes the panel. Awake finds the child widgets by custom tags.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Defiance;

namespace Archmage
{
	public class NewTownUI : MonoBehaviour
	{
		private GameObject newTownPanel;
		private TMP_InputField nameInput;
		private TMP_Dropdown affiliationDropdown;

		private Button confirmButton;
		private Button closeButton;

		private TownRuins ruins;

		void Awake()
		{
			newTownPanel = gameObject.GetChildByCustomTag("New Town UI", true);
			nameInput = gameObject.GetChildByCustomTag<TMP_InputField>("Name Input", true);
			affiliationDropdown = gameObject.GetChildByCustomTag<TMP_Dropdown>("Affiliation Dropdown", true);
			confirmButton = gameObject.GetChildByCustomTag<Button>("Submit Button", true);
			closeButton = gameObject.GetChildByCustomTag<Button>("Close Button", true);
			confirmButton.onClick.AddListener(HandleConfirm);
			closeButton.onClick.AddListener(HandleClose);
		}

		void OnEnable()
		{
			Messenger<TownRuins>.AddListener(Events.ShowNewTownWindow, HandleShow);
		}

		void OnDisable()
		{
			Messenger<TownRuins>.RemoveListener(Events.ShowNewTownWindow, HandleShow);

		}

		void HandleShow(TownRuins ruins)
		{
			newTownPanel.SetActive(true);
			this.ruins = ruins;
		}

		/// <summary>
		/// Uses the ruins from the most recent show event, and the dropdown's selected index picks
		/// the option whose text becomes the affiliation.
		/// </summary>
		void HandleConfirm()
		{
			ruins.SetNewTownName(nameInput.text);
			ruins.SetNewTownAffiliation(affiliationDropdown.options[affiliationDropdown.value].text);
			ruins.StartBuilding();
			newTownPanel.SetActive(false);
		}

		void HandleClose()
		{
			newTownPanel.SetActive(false);
		}
	}
}
