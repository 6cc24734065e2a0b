/*
 * Serializable pair of positive and negative regard counts; the constructor sets both fields.
 */
using System;
using UnityEngine;

namespace Archmage.Legacy
{
    [Serializable]
    public class RegardInfo
    {
        public RegardInfo(int regardPositive, int regardNegative)
        {
            this.regardPositive = regardPositive;
            this.regardNegative = regardNegative;
        }
    
        [SerializeField] public int regardNegative;
        [SerializeField] public int regardPositive;
    }
}
