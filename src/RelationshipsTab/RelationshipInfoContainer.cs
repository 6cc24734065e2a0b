/*
 * Pairs a listed character with its cached relationship and its row's transform, for sorting.
 */
using UnityEngine;

namespace Archmage.RelationshipsTab
{
    public class RelationshipInfoContainer
    {
        public Character character;
        public Relationship relationship;
        public Transform transform;
    }
}
