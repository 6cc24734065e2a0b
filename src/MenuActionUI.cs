/*
 * Binds one MenuAction to a UI row, filling its name, description, icon and gold cost, and
 * forwards clicks to the action.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Archmage
{
	public class MenuActionUI : MonoBehaviour
	{
		public TMP_Text actionName;
		public Image actionIcon;
		public TMP_Text description;
		public TMP_Text cost;

		private MenuAction menuAction;


		public void Setup(MenuAction menuAction)
		{
			this.menuAction = menuAction;

			//Set the button icon
			actionName.text = menuAction.actionName;
			SetDescription();

			// The sprite path is the action's icon path prefix followed by its icon name.
			actionIcon.sprite = Resources.Load<Sprite>(menuAction.iconPath + menuAction.iconName);
			// A zero or negative cost shows blank; a cost of 25 shows as "25g".
			if (menuAction.cost > 0)
			{
				cost.text = string.Format("{0}g", menuAction.cost);
			}
			else
			{
				cost.text = "";
			}
		}
		private void SetDescription()
		{
			description.text = menuAction.description;
		}

		public void OnClick()
		{
			menuAction.OnClick();
			// Re-reads the description after the click, which matters for actions whose
			// description is computed.
			if (menuAction.updateDescriptionOnClick)
			{
				SetDescription();
			}
		}
	}
}
