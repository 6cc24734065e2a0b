/*
 * Display data for one legacy entry. legacyScore orders the lists, and each producer fills only
 * the fields it has; for example, a great person's payload leaves the component scores at 0.
 */
using System.Collections.Generic;

namespace Archmage.Legacy
{
    public class LegacyPayload
    {
        public int legacyScore;

        public int baseLegacyScore;
        public int renownScore;
        public int affluenceScore;
        public int powerScore;
        
        public string lifespanText;
        public Character character;
        public string name;
        public string imagePath;
        public string rendererType;
        
        public List<LegacyActivity> legacyActivities;
        
        public string description;
    }
}
