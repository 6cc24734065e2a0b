/*
 * Refreshes the menu through the static Menu.Refresh call and ignores the quest.
 */
namespace Archmage
{
    public class QuestEffectRefreshMenu : QuestEffect
    {
        public override void Execute(Quest quest)
        {
            Menu.Refresh();
        }
    }
}
