using Defiance.SaveSystem;

namespace Archmage
{
    /// <summary>
    /// Choose a speaker given data in the story
    /// </summary>
    public class Role
    {
        /// <summary>
        /// Story.MatchRole links blocks to roles through this value.
        /// </summary>
        public string alias;
        public string fixedId;
        public bool male;
        public WealthLevel wealth;
        public Proximity location;
        public string job;
        public Character actor;

        /// <summary>
        /// set the variables to defaults
        /// </summary>
        private void Init()
        {
            // Defaults apply only where Init is called, and no code here calls it.
            male = true;
            wealth = WealthLevel.Average;
            location = Proximity.Any;
            job = "";
        }
    }
}
