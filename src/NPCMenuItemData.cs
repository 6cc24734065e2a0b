/*
 * Base data for an NPC menu entry, holding its NPCMenuFilter.
 */
namespace Archmage
{
    public class NPCMenuItemData
    {
        public NPCMenuFilter filter;
    }
}
