/*
 * The default NPC Predisposition option, named "Normal"; a combat option shares that name, which
 * works because name lookups search only one setting's options.
 */
using UnityEngine;
using System;

namespace Archmage
{
    public class RelationshipNormal : SettingOption
    {
        public RelationshipNormal()
        {
            name = "Normal";
        }

        public override bool Apply()
        {
            throw new NotImplementedException();
        }
    }
}
