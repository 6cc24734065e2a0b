/*
 * Tracks experience for one stat as a float pool toward the next level, an integer all-time total
 * and the current level. Adding experience fills the pool. Each time the pool reaches the
 * requirement, the excess carries over, the level rises and the requirement is recomputed from the
 * shared progression config. The progression manager is then told the new level for the stat's
 * school. Initialize should run first so the requirement comes from the config.
 */
using System;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    /// <summary>
    /// Handles experience point management for progression. 
    /// </summary>
    public class ExpController
    {
        private float exp;
        private int expAllTime;
        private int currentStatLevel;
        /// <summary>
        /// Starts at 1 until Initialize computes the real requirement.
        /// </summary>
        private int expTillNextLevel = 1;
        private MagicProgressionConfig cachedConfigReference;


        public void Initialize()
        {
            UpdateNextLevelXPRequirement();
        }

        [Design]
        public Stat stat;

        public void Add(float amount, bool suppressPopup=false)
        {
            exp += amount;
            // Only the whole part reaches the all-time total, e.g. Add(2.7f) adds 2.7 to the pool
            // but 2 to the all-time total.
            expAllTime += (int) amount;
            AttemptLevelUp(suppressPopup);
            Messenger<float>.Broadcast(Events.OnPlayerAddExp, amount);
        }

        public void AttemptLevelUp(bool suppressPopup = false)
        {
            //EXP is added to the current pool, so that if you go overboard you start towards the next level; could go to multiple levels.
            while (exp >= expTillNextLevel)
            {
                // Excess carries over, e.g. a pool of 130 against a requirement of 100 leaves 30,
                // which is then checked against the new requirement.
                exp -= expTillNextLevel;
                currentStatLevel++;
                UpdateNextLevelXPRequirement();
                
                Spells.GetPlayerMagicProgressionManager().AttemptLevelUp(Game.GetSchoolFromStat(stat),currentStatLevel,suppressPopup);
            }
        }
        
        public float Get()
        {
            return exp;
        }

        public int GetLevel()
        {
            return currentStatLevel;
        }

        public int GetTotalXPForNextLevel()
        {
            return expTillNextLevel;
        }

        public void UpdateNextLevelXPRequirement()
        {
            if (cachedConfigReference == null)
            {
                cachedConfigReference = MagicProgressionConfig.Config;
            }
            
            // For example, base 100, additional 50 and scaler 2 at level 3 give 100 + 50 * 9 =
            // 550; the cast drops any fraction.
            expTillNextLevel = (int) (cachedConfigReference.baseLevelXPRequirement + (cachedConfigReference.additionalPerLevelXP * MathF.Pow(currentStatLevel,cachedConfigReference.perLevelScaler)));

        }

        public int GetAllTime()
        {
            return expAllTime;
        }

        public void Set(float value)
        {
            exp = value;
            
            // While a save is loading, the level-up waits for OnAfterLoading; the local handler
            // unsubscribes itself, so it runs once per Set.
            if (ApplicationMaster.isLoading)
            {
                
                void AttemptLevelUpAfterGameLoad()
                {
                    GameSaveSystem.OnAfterLoading -= AttemptLevelUpAfterGameLoad;
                    AttemptLevelUp();
                }

                GameSaveSystem.OnAfterLoading += AttemptLevelUpAfterGameLoad;
            }
            else
            {
                AttemptLevelUp();
            }
        }

        public void SetAllTime(int value)
        {
            expAllTime = value;
        }

        public void UpdateCurrentLevel()
        {
            UpdateNextLevelXPRequirement();
            // Walks the all-time total through successive requirements, starting from the current
            // level, and leaves the remainder as the pool.
            int totalAvailableEXP = expAllTime;
            Defiance.utility.While(
                () => totalAvailableEXP >= GetTotalXPForNextLevel(), 
                () =>
                {
                totalAvailableEXP -= GetTotalXPForNextLevel();
                currentStatLevel++;
                UpdateNextLevelXPRequirement();   
                },
                1000,
                null);
            
            exp = totalAvailableEXP;
        }

        public void Spend(float amount)
        {
            // Overspending is logged and ignored, so the pool is unchanged and no spend event is
            // sent.
            if(amount > exp)
            {
                Debug.LogError("Cannot spend more EXP than have available!");
                return;
            }
            
            exp -= amount;
            Messenger<float>.Broadcast(Events.OnPlayerSpendExp, amount);
        }

        public override string ToString()
        {
            return Get().ToString();
        }
    }
}
