/*
 * Holds one option in an encounter: id, display text, a completion flag, an optional callback with
 * its payload and optional skill-check data. The first constructor marks a plain text choice with
 * skill null and skillCheck -1.
 */
using System;

namespace Archmage
{
    public class EncounterChoice
    {
        public string id;
        public string text;
        public Action<object> executeMethod;
        public bool complete;
        public object payload;

        //Skill Check related vars
        public string skill;
        public int skillCheck;

        //Straight text evaluation
        public EncounterChoice(string _id, string _text, bool _complete, Action<object> _executeMethod, object _payload = null)
        {
            this.id = _id;
            this.text = _text;
            this.complete = _complete;
            this.executeMethod = _executeMethod;
            this.payload = _payload;
            this.skill = null;
            this.skillCheck = -1;
        }

        public EncounterChoice(string _id, string _text, bool _complete = false, string _skill = "",
            int _skillCheck = 0, Action<object> _executeMethod = null, object _payload = null)
        {
            this.id = _id;
            this.text = _text;
            this.complete = _complete;
            this.executeMethod = _executeMethod;
            this.payload = _payload;
            this.skill = _skill;
            this.skillCheck = _skillCheck;
        }

        public static EncounterChoice Begin()
        {
            // With three arguments the first constructor, which needs _executeMethod, does not
            // fit, so the second runs: skill is "" and skillCheck 0, not null and -1.
            return new EncounterChoice("START", "", false );
        }
        
    }
}
