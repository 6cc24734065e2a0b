using System.Collections.Generic;
using Defiance.SaveSystem;

namespace Archmage
{
    /// <summary>
    /// Simple story block
    /// </summary>
    public class StoryBlock
    {
        // ------------------------------------------------------------------------------------------ Member Variables
        public StoryBlock parent;           // Where this node came from
        /// <summary>
        /// Taken from a counter shared across the process, so ids are unique only among blocks
        /// created in this run.
        /// </summary>
        public int id;                      // This nodes id
        public Role speaker;                // Who is talking
        public string text;                 // What are they saying
        public string prompt;               // What the prompt to continue next story should be  
        public string promptText;           // What the text should say when this block is displayed
        public Role promptSpeaker;          // who says the prompt
        public string scriptPre;            // A script to run before displaying the story text
        public string scriptPost;           // A script to run after the story ends
        [Design]
        public List<StoryBlock> choices;    // A list of any child options

        [Design]
        public int x;                       // Node x position on the editor canvas
        [Design]
        public int y;                       // Node y position on the editor canvas
        [Design]
        public int clickOriginx;
        [Design]
        public int clickOriginy;
        [Design]
        public int moveStartX;
        [Design]
        public int moveStartY;

        [Design]
        public int width;                   // The width of the node on the editor canvas
        [Design]
        public int height;                  // The height of the node on the editor canvas

        private static int nextId;          // The id to assign the next node

        /// <summary>
        /// Set all variables to defaults
        /// </summary>
        private void Init()
        {
            choices = new List<StoryBlock>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public StoryBlock() 
        {
            Init();
            // -1 marks a node not yet placed on the editor canvas.
            x = -1;
            y = -1;
            AssignId();
                       
        }

        /// <summary>
        /// Check if this node has choices
        /// </summary>
        /// <returns></returns>
        public bool HasChoices()
        {
            // Same as choices.Count > 0.
            if (choices.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check if a point is in the node
        /// </summary>
        /// <param name="xx"></param>
        /// <param name="yy"></param>
        /// <returns></returns>
        public bool ContainsPoint(int xx, int yy)
        {
            // Bounds are inclusive on both edges, so a node at x = 10 with width 5 holds points 10
            // to 15.
            if (xx >= x && xx <= x + width && yy >= y && yy <= y + height)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Remove all node choices
        /// </summary>
        public void RemoveAllChoices()
        {

            // Each child removes itself from this list as it is deleted, so the loop ends; a child
            // whose parent is not this block would never leave it.
            while (choices.Count > 0)
            {                
                choices[0].RemoveAllChoices();            
            }

            // Unlinks this node from its parent after its whole subtree has been cleared.
            if (parent != null)
            {
                parent.RemoveChoice(this);
            }
        }

        /// <summary>
        /// Remove a child node
        /// </summary>
        /// <param name="sb"></param>
        public void RemoveChoice(StoryBlock sb)
        {
            choices.Remove(sb);
        }

        /// <summary>
        /// Add a child node
        /// </summary>
        /// <param name="sb"></param>
        public void AddChoice(StoryBlock sb)
        {
            // Sets the back-link first, so the tree can be walked upward from any child.
            sb.parent = this;
            choices.Add(sb);
        }

        /// <summary>
        /// Assign a unique node id
        /// </summary>
        private void AssignId()
        {
            // Increments before assigning, so the first id is 1.
            nextId++;
            id = nextId;
        }
    }
}
