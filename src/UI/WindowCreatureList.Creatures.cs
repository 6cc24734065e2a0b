using Archmage.Creatures;

namespace Archmage.UI
{
   public partial class WindowCreatureList
   {
      /// <summary>
      /// Appends the creature and its icon at the end of both lists; the icon's id is its position.
      /// </summary>
      public void AddCreature(Creature creature)
      {
         BlockIconWithText icon = BlockIconWithText.Create(iconContainer, creature.GetIcon(), creature.GetName(), creaturesByOrder.Count, creature.GetTooltipText);
         icon.OnConfirm += OnConfirmIcon;
         creaturesByOrder.Add(creature);
         blockIconsByOrder.Add(icon);
      }
   }
}
