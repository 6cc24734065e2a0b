/*
 * Data types for branching dialog. A Segment holds lines of Dialog, the Choices that lead out of
 * it, and commands to run. Each Choice names the segment id it leads to, its required and excluded
 * tags, and its own commands. Segment and Choice both run their commands in list order through
 * ExecuteCommands.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
    public class Segment
    {
        public int id;
        public List<Dialog> dialogs = new List<Dialog>();
        public List<Choice> choices = new List<Choice>();
        public List<DialogCommand> commands = new List<DialogCommand>();

        public void ExecuteCommands()
        {
            foreach(var command in commands)
            {
                command.Execute();
            }
        }
    }

    public class Choice
    {
        /// <summary>
        /// The id of the Segment this choice leads to.
        /// </summary>
        public int targetId;
        public string prompt;
        public List<string> requiredTags = new List<string>();
        public List<string> excludeTags = new List<string>();
        public List<DialogCommand> commands = new List<DialogCommand>();

        public Choice(string _prompt, int _targetId)
        {
            prompt = _prompt;
            targetId = _targetId;
        }

        public void ExecuteCommands()
        {
            foreach(var command in commands)
            {
                command.Execute();
            }
        }
    }

    public class Dialog
    {
        public string speaker;
        public string text;

        public Dialog(string _speaker, string _text)
        {
            speaker = _speaker;
            text = _text;
        }
    }
}
