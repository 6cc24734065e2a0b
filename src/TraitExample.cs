/*
 * Sample trait showing how reactions and lines are declared. The reaction tree maps what a
 * character hears or sees to a reply verb with an emotion change or impetus, and the dialogue
 * options give the words spoken when the character performs those verbs, optionally gated by
 * recent events, wellbeing or speaker.
 */
using Archmage.Bard.Shared;

using System.Collections.Generic;

namespace Archmage
{
    public class TraitExample : Trait
    {
        /// <summary>
        /// Sets only the type: no display name and no conflicting or incompatible traits.
        /// </summary>
        protected override void Init()
        {
            this.myTraitType = TraitType.TraitExample;
        }

        protected override List<ReactionBranch> GetReactionTree()
        {
            // A critically failed compliment is answered by an insult plus 40 disgust, while the
            // unconditioned compliment branch answers with thanks plus 10 happiness. Entering gets
            // a greeting, and an insult, whether to this character or to another actor, gets asked
            // why.
            return new List<ReactionBranch>
            {
                ListenTo(Tell.Compliment).If(reaction => (reaction as ReactionTellCompliment).result == TestResult.FailCritical)
                .AndReactBy(Tell.Insult).AdjustEmotion(Emotion.Disgust, 40),

                ListenTo(Tell.Compliment).AndReactBy(Tell.Thanks).AdjustEmotion(Emotion.Happy, 10),

                ListenTo(Do.Enter).AndReactBy(Tell.Greet).WithImpetus(10, 10),

                ListenTo(Tell.Insult).AndReactBy(Ask.Why).WithImpetus(10, 10),

                ListenTo(Tell.Insult).To(ActorType.Other).AndReactBy(Ask.Why).WithImpetus(10, 10)
            };
        }

        protected override List<ReactionDialogueOption> GetDialogueOptionsForReactions()
        {
            var list = new List<ReactionDialogueOption>();

            // Thank the speaker for a compliment
            list.Add(WhenI(Tell.Thanks).Say(new string[] { "Thank you very much!", "My, that's gracious of you to say." }));

            // Insult, from the reaction tree above
            list.Add(WhenI(Tell.Insult).After(Tell.Compliment).Say(new string[] { "You're terrible at compliments." }));
            // Unconditioned insult line, alongside the variant used after a compliment.
            list.Add(WhenI(Tell.Insult).Say(new string[] { "Idiot." }));

            // Say hello back. If recent means "within N seconds of starting the conversation" for this phrase.
            list.Add(WhenI(Tell.Greet).IfRecent(Tell.Greet).Say(new string[] { "Hello again." }));
            // Greeting lines chosen by wellbeing: great and bad each get their own wording.
            list.Add(WhenI(Tell.Greet).IfWellbeingIs(WellbeingType.Great).Say(new string[] { "Hello there!" }));
            list.Add(WhenI(Tell.Greet).IfWellbeingIs(WellbeingType.Bad).Say(new string[] { "...hello." }));
            list.Add(WhenI(Tell.Greet).IfRecent(Tell.Greet).Say(new string[] { "Hello." }));

            // I was insulted right before you complimented me
            list.Add(WhenI(Tell.Compliment).IfRecent(Tell.Insult).From(ActorType.Other).Say(new string[] { "Regardless of what others may think, I hold you in high regard." }));

            // If a conversation starts with a complimen
            list.Add(WhenI(Tell.Compliment).Say(new string[] { "I really respect you." }));

            return list;
        }
    }
}
