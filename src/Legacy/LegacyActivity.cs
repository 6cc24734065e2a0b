/*
 * A recorded legacy event: template id, world date and int values whose meaning depends on the
 * activity kind. Create picks the concrete class from the template id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage.Legacy
{
    [Serializable]
    public class LegacyActivity
    {
        #region Serialized
        
        [SerializeField] public int legacyActivityId;
        [SerializeField] public string legacyActivityTemplateId;
        [NonSerialized] public LegacyActivityTemplate legacyActivityTemplate;
        [SerializeField] public WorldDate date;
        
        // Values that the activity could need. Variable based on kind of legacy activity.
        [SerializeField] public List<int> values = new List<int>();

        #endregion

        /// <summary>
        /// Protected, so instances come from Create or from subclasses.
        /// </summary>
        protected LegacyActivity()
        {
            
        }

        /// <summary>
        /// Needs legacyActivityTemplate set first. That field is not serialized, so
        /// LegacyActivityManager fills it on creation and on Load.
        /// </summary>
        public virtual int GetScore()
        {
            return legacyActivityTemplate.score;
        }

        public static LegacyActivity Create(string guid)
        {
            LegacyActivity legacyActivity;

            // Only "KilledRival" maps to a subclass; every other id gets the base class.
            if (guid == "KilledRival")
            {
                legacyActivity = new LegacyActivityKillRival();
            }
            else
            {
                legacyActivity = new LegacyActivity();
            }

            return legacyActivity;
        }
    }
}
