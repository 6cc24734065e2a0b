/*
 * The Hell option of the NPC Predisposition setting, listed last at position 2, with "Hell" as the
 * name that name lookups match.
 */
using UnityEngine;
using System;

namespace Archmage
{
    public class RelationshipHell : SettingOption
    {
        public RelationshipHell()
        {
            name = "Hell";
        }

        public override bool Apply()
        {
            throw new NotImplementedException();
        }
    }
}
