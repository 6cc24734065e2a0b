/*
 * Carries the outcome of a spell cast on a location to the summary window, which shows one section
 * for each filled field and uses townDefenseCallback both to show the town defense panel and to
 * run on Continue.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
    public class WorldCastResultData
    {
        public Spell spellCast;
        public Location targetLocation;
        public bool hostile;

        //Wards
        public bool dispeled;

        //Stealth
        public bool stealthUsed;
        public bool stealthSuccess;

        //Effects
        public float militaryDamage;
        public List<string> buildingsDestroyed;
        public float populationDamage;
        public float economyDamage;
        public float unrestCaused;
        public float unrestDuration;
        public string otherInfo;
        
        //Town defense
        public Action townDefenseCallback;

        public WorldCastResultData()
        {
            buildingsDestroyed = new List<string>();
        }
    }
}
