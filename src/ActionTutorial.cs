/*
 * Shows one tutorial popup as a blocking sequence step and waits until the game reports that step
 * complete. Begin clears the shared completion flag and opens the popup, and Execute polls that
 * flag, consumes it and marks the step done, which IsDone then reports.
 */
using Defiance;

namespace Archmage
{
    public class ActionTutorial : ISequence
    {
        string title;
        string text;
        int x;
        int y;
        int fx;
        int fy;
        bool over;
        public bool Blocking { get; set; }
        public bool BlockingAllTimelines { get; set; }
        public bool HasStarted { get; set; }
        public (float, float) startTime { get; set; }
        public (float, float) completeTime { get; set; }
        public Timeline timeline { get; set; }

        public ActionTutorial(string _title, string _text, int _focusx, int _focusy)
        {
            title = _title;
            text = _text;
            // The popup position always starts at 0,0, and only the focus point comes from the
            // caller.
            x = 0;
            y = 0;
            fx = _focusx;
            fy = _focusy;

            Blocking = true;
            over = false;
        }

        public void Begin()
        {
            Game.Instance.tutorialStepComplete = false;
            Game.Instance.ShowTutorial(title, text, x, y, fx, fy);
        }

        public void Execute()
        {
            if (Game.Instance.tutorialStepComplete)
            {
                Game.Instance.tutorialStepComplete = false;
                over = true;
            }
        }

        public void End()
        {

        }

        public bool IsDone()
        {
            return over;
        }
    }
}
