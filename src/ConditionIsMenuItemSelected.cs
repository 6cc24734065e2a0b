/*
 * Met when the shared, static last-selected menu title matches menuItemTitle exactly, using
 * ordinal, case-sensitive string comparison.
 */
#pragma warning disable 0649

namespace Archmage
{
    public class ConditionIsMenuItemSelected : QuestCondition
    {
        public string menuItemTitle;

        public ConditionIsMenuItemSelected(string menuItemTitle)
        {
            this.menuItemTitle = menuItemTitle;
        }

        public override bool IsMet(object self, Quest quest)
        {
            return menuItemTitle == Menu.lastMenuItemSelected;
        }
    }
}
