namespace Archmage
{
    /// <summary>
    /// Simple class to hold a story choice, currently not in use
    /// </summary>
    public class StoryChoice
    {
        /// <summary>
        /// Shared by all choices in the process. Ids start at 1 and are not saved.
        /// </summary>
        private static int nextChoiceId;            // The id to assign to the next choice
        
        public int choiceId;                        // This choice id
        public string prompt;                       // The prompt to display to the player
        public string display;                      // The display the player sees when mouseing over the choice
        public StoryBlock block;                    // The block that contains the details of the story

        /// <summary>
        /// Set all the variables to defaults
        /// </summary>
        private void Init()
        {
            // The parameterless constructor sets block to null. The other constructor sets it
            // directly and skips Init.
            block = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public StoryChoice()
        {
            Init();
            AssignChoiceId();
        }

        /// <summary>
        /// Constructor with data
        /// </summary>
        /// <param name="p"></param>
        /// <param name="d"></param>
        /// <param name="b"></param>
        public StoryChoice(string p, string d, StoryBlock b)
        {
            // An id is assigned in either constructor, so every instance gets a new number.
            AssignChoiceId();
            prompt = p;
            display = d;
            block = b;
        }

        /// <summary>
        /// Give this choice an id that is unique
        /// </summary>
        private void AssignChoiceId()
        {
            nextChoiceId++;
            choiceId = nextChoiceId;
        }

    }
}
