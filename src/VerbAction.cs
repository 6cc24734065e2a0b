/*
 * Base for conversation actions the player performs on a character. Execute runs a fixed sequence:
 * apply relationship, wellbeing and mood changes, record the verb on the character, note whether
 * the action uses up the remaining talk time, spend the time, then raise the static verbPerformed
 * event. Subclasses set prompt, verb, duration and the gain table in their constructors;
 * VerbAskAboutDay calls base.Execute first so outOfTimeText is ready for its reply.
 */
using Archmage.Bard.Shared;
using Defiance;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Archmage
{
    public abstract class VerbAction
    {
        public enum Repeatability { Daily, None, NoLimit };
        public string prompt;
        /// <summary>
        /// When set, the table-driven UpdateNPCStats changes no stats, though Execute still records
        /// the verb and spends time.
        /// </summary>
        public bool waitingForConfirmation;
        public int wellbeingEffect;
        public int moodEffect;
        public Repeatability repeatability = Repeatability.Daily;
        public bool rivalOnly = false;
        public int duration;    // length in seconds
        
        /// <summary>
        /// Every entry here is 0–0, so a subclass must replace the table to grant any gain. A
        /// replacement must cover each state that can occur, or the indexer in UpdateNPCStats
        /// throws KeyNotFoundException.
        /// </summary>
        public Dictionary<RelationshipState, Range> relationshipGainEffects = new Dictionary<RelationshipState, Range>
        {
            { RelationshipState.Loathe,       new Range(0, 0) },
            { RelationshipState.Hate,       new Range(0, 0) },
            { RelationshipState.Despise,       new Range(0, 0) },
            { RelationshipState.Disapprove,       new Range(0, 0) },
            { RelationshipState.Ambivalent,       new Range(0, 0) },
            { RelationshipState.NoOpinion,       new Range(0, 0) },
            { RelationshipState.Acquaintance,        new Range(0, 0) },
            { RelationshipState.CasualFriend,        new Range(0, 0) },
            { RelationshipState.GoodFriend,        new Range(0, 0) },
            { RelationshipState.CloseFriend,        new Range(0, 0) },
            { RelationshipState.BestFriend,        new Range(0, 0) }
        };
        public RelationshipState minRelationshipState = RelationshipState.Loathe;
        public RelationshipState maxRelationshipState = RelationshipState.BestFriend;

        protected Character.Verb verb;
        public Character.Verb Verb { get { return verb; } }

        /// <summary>
        /// Set by CheckTimeUsed to a space plus an out-of-time reply, or null; appending null to a
        /// string adds nothing.
        /// </summary>
        protected string outOfTimeText;

        /// <summary>
        /// Static, so one subscription hears every action of every subclass.
        /// </summary>
        public static event Action<Character, Character.Verb, object> verbPerformed;
        /// <summary>
        /// Lets subclasses raise the event with a payload; Execute raises it directly with a null
        /// payload.
        /// </summary>
        protected void OnVerbPerformed(Character character, Character.Verb verbAction, object payload)
        {
            verbPerformed?.Invoke(character, verbAction, payload);
        }

        public virtual string GetTooltip(Character character)
        {
            return null;
        }
        /// <summary>
        /// CheckTimeUsed must run before SpendTime, since it compares duration with the talk time
        /// left before it is spent.
        /// </summary>
        public virtual void Execute( Character character )
        {
            UpdateNPCStats(character);
            character.VerbUsed(verb);
            CheckTimeUsed(character);
            SpendTime(character);

            verbPerformed?.Invoke(character, verb, null);
        }

        /// <summary>
        /// Example: an acquaintance under VerbAskAboutDay's table draws a gain from its 3–5 range
        /// for the relationship with the player. Wellbeing changes set no flag, so the UI refresh
        /// hears only of relationship and mood changes, and it refreshes only when this character
        /// is the primary conversation character.
        /// </summary>
        public void UpdateNPCStats(Character character)
        {
            if (character == null)
            {
                DLogger.MetaError("Character was null.");
                return;
            }
            if (waitingForConfirmation)
            {
                return;
            }

            bool relationshipChanged = false;
            bool moodChanged = false;

            Relationship relationship = character.RelationshipWithPlayer();
            var range = relationshipGainEffects[relationship.GetState()];
            var gain = range.GetRandomInt(new System.Random());

            if (gain != 0)
            {
                character.UpdateRelationship(Game.Instance.player, gain);
                relationshipChanged = true;
            }

            if (wellbeingEffect != 0)
            {
                character.Wellbeing += wellbeingEffect;
            }
            if (moodEffect != 0)
            {
                character.AdjustMood(moodEffect);
                moodChanged = true;
            }
            if (SystemConversation.Instance.GetCharacterPrimary(null) == character)
            {
                WindowConversation.UpdateRelationshipUI(character.RelationshipWithPlayer(), character, relationshipChanged, moodChanged);
            }

        }

        /// <summary>
        /// The parameters hide the fields of the same names; this overload has no null check and
        /// ignores waitingForConfirmation.
        /// </summary>
        public void UpdateNPCStats(Character character, int relationshipEffect, int wellbeingEffect, int moodEffect)
        {
            bool relationshipChanged = false;
            bool moodChanged = false;

            if (relationshipEffect != 0)
            {
                character.UpdateRelationship(Game.Instance.player, relationshipEffect);
                relationshipChanged = true;
            }

            if (wellbeingEffect != 0)
            {
                character.Wellbeing += wellbeingEffect;
            }
            if (moodEffect != 0)
            {
                character.AdjustMood(moodEffect);
                moodChanged = true;
            }

            if (SystemConversation.Instance.GetCharacterPrimary(null) == character)
            {
                WindowConversation.UpdateRelationshipUI(character.RelationshipWithPlayer(), character, relationshipChanged, moodChanged);
            }

        }

        /// <summary>
        /// Example: duration 1 with a timeForPlayer value of 1 or 0 sets the text; with 2 it clears
        /// to null. A zero duration never sets it. The reply uses low education and the current
        /// mood.
        /// </summary>
        protected void CheckTimeUsed(Character character)
        {
            if (duration > 0 && duration >= character.Get<int>(Facts.timeForPlayer))
            {
                outOfTimeText = " " + Brain.GetResponse(Brain.EducationLevel.Low, character.brain.mood, Brain.Stimulus.OutOfTime);
            }
            else
            {
                outOfTimeText = null;
            }
        }

        /// <summary>
        /// Passes the full duration, even when it exceeds the time left.
        /// </summary>
        protected void SpendTime(Character character)
        {
            character.UseTalkTime(duration);
        }

    }
}
