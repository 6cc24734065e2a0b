/*
 * Serializable data record holding a battle's guid, family and difficulty as strings for Unity
 * serialization.
 */
using Defiance;
using UnityEngine;
namespace Archmage.Combat
{
    [System.Serializable]
    public class NewBattleTemplate
    {
        [SerializeField] public string guid;
        [SerializeField] public string family;
        [SerializeField] public string difficulty;
    }
}
