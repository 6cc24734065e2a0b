/*
 * The Heaven option of the NPC Predisposition setting, listed at position 1, with "Heaven" as the
 * name that name lookups match.
 */
using System;

namespace Archmage
{
    public class RelationshipHeaven : SettingOption
    {
        public RelationshipHeaven()
        {
            name = "Heaven";
        }

        public override bool Apply()
        {
            throw new NotImplementedException();
        }
    }
}
