/*
 * Starts a screen fade through the game's fade manager and can chain a second quest effect to the
 * manager's faded-in callback.
 */
using Defiance;


namespace Archmage
{
    public class QuestEffectScreenFade : QuestEffect
    {
        public float fadeOutTime;
        public float fadeHoldTime;
        public float fadeInTime;
        public ScreenFadeEffect fadeOutEffect;
        public ScreenFadeEffect fadeEffect;
        /// <summary>
        /// The constructor does not take this value, so it is set afterwards. While it is null, no
        /// follow-up effect runs.
        /// </summary>
        public QuestEffect fadedInQuestEffect = null;


        /// <summary>
        /// Parameters arrive as in, hold, out, but Execute passes them to Fade as out, hold, in.
        /// </summary>
        public QuestEffectScreenFade(float fadeInTime, float fadeHoldTime, float fadeOutTime, ScreenFadeEffect fadeEffect = null, ScreenFadeEffect fadeOutEffect = null)
        {
            this.fadeInTime = fadeInTime;
            this.fadeHoldTime = fadeHoldTime;
            this.fadeOutTime = fadeOutTime;
            this.fadeOutEffect = fadeOutEffect;
            this.fadeEffect = fadeEffect;
        }

        public override void Execute(Quest quest)
        {
            if (fadedInQuestEffect != null)
            {
                // The handler captures this quest and is attached before Fade is called, so it is
                // already subscribed when the fade starts.
                Game.Instance.screenFadeManager.fadedInCallback += () =>
                {
                    fadedInQuestEffect.Execute(quest);
                };
            }

            Game.Instance.screenFadeManager.Fade(fadeOutTime, fadeHoldTime, fadeInTime, fadeOutEffect, fadeEffect);
        }
    }
}
