/*
 * The ask-about-day action grants a relationship gain that grows with closeness, is marked daily,
 * costs a duration of 1, and shows a reply chosen by the character's education and mood.
 */
using Archmage.Bard.Shared;
using Defiance;
using UnityEngine;

namespace Archmage
{

    public class VerbAskAboutDay : VerbAction
    {

        public VerbAskAboutDay()
        {
            prompt = "Ask About Day";
            // Same eleven states as the base table. Example: a casual friend gains 6–8, a close
            // friend 12–15, and a best friend 9–11.
            relationshipGainEffects = new System.Collections.Generic.Dictionary<RelationshipState, Range>
            {
                { RelationshipState.Loathe,       new Range(1, 2) },
                { RelationshipState.Hate,       new Range(1, 2) },
                { RelationshipState.Despise,       new Range(1, 2) },
                { RelationshipState.Disapprove,       new Range(1, 2) },
                { RelationshipState.Ambivalent,       new Range(1, 2) },
                { RelationshipState.NoOpinion,       new Range(1, 2) },
                { RelationshipState.Acquaintance,        new Range(3, 5) },
                { RelationshipState.CasualFriend,        new Range(6, 8) },
                { RelationshipState.GoodFriend,        new Range(9, 11) },
                { RelationshipState.CloseFriend,        new Range(12, 15) },
                { RelationshipState.BestFriend,        new Range(9, 11) },
            };

            repeatability = Repeatability.Daily;

            verb = Character.Verb.AboutDay;
            duration = 1;
        }

        public override void Execute(Character character)
        {
            // Runs first so the stats change and CheckTimeUsed fills outOfTimeText before it is
            // appended below.
            base.Execute(character);

            Brain.EducationLevel educationLevel = character.brain.educationLevel;
            Brain.Mood mood = character.brain.mood;

            SystemConversation.SetPrimaryConversationText(Brain.GetResponse(educationLevel, mood, Brain.Stimulus.AboutDay) + outOfTimeText,true);
            
            // Resets the temporary emotion to neutral after the reply text is set.
            character.Personality.emotionalState.SetTemporaryEmotionState(Archmage.Bard.Shared.Emotion.Neutral);


        }


    }

}
