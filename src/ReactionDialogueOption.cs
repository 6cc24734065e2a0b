/*
 * Describes a set of dialogue lines a character may say in response to a reaction, together with
 * the conditions under which they apply. Builder calls fill the input, memory and predicate lists,
 * and IsValid checks them in that order against an incoming reaction, failing at the first
 * mismatch. The me field must be set before IsValid or the delegate form of Say runs, since both
 * read it. The file also holds ReactionMemoryData and ReactionThoughtData, the condition and
 * output records that ReactionBranch builds too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Archmage
{
    public class ReactionDialogueOption
    {
        /// <summary>
        /// One step of the reaction chain; IsValid reads only type and wellbeing.
        /// </summary>
        public class Input
        {
            public Type type = typeof(Reaction);
            public RelationshipType relationshipType;
            public RelationshipState relationshipState;
            public WellbeingType wellbeing;
        }
        
        public List<string> dialogueOptions = new List<string>();
        public List<Input> inputs = new List<Input>();
        public List<ReactionMemoryData> memories = new List<ReactionMemoryData>();
        /// <summary>
        /// The four predicate lists are checked in this order: no argument, the reaction, me, then
        /// me with the reaction's target.
        /// </summary>
        public List<Func<bool>> predicatesBasic = new List<Func<bool>>();
        public List<Func<Reaction, bool>> predicatesReaction = new List<Func<Reaction, bool>>();
        public List<Func<Character, bool>> predicatesMe = new List<Func<Character, bool>>();
        public List<Func<Character, Character, bool>> predicatesMeAndThem = new List<Func<Character, Character, bool>>();
        
        /// <summary>
        /// Set only by IfRecent, so To, From, Within, AfterTime and Not always edit the latest
        /// memory entry, even after an After call.
        /// </summary>
        public ReactionMemoryData inputTracking;
        public Character me;
        
        /// <summary>
        /// Unlike ReactionBranch, Other means the reaction's target here; every role other than
        /// None and Other returns me.
        /// </summary>
        public Character GetCharacterByActorType(Reaction action, ActorType type)
        {
            return type switch
            {
                ActorType.None => null,
                ActorType.Other => action.target,
                _ => me,
            };
        }
        
        public bool IsValid(Reaction action)
        {
            Reaction a = action;
            
            // Entry 0 matches action, entry 1 its reactionTo, and so on; each step dereferences
            // a.reactionTo, so the chain must be at least as long as inputs.
            for (int i = 0, len = inputs.Count; i < len; i++)
            {
                if (!inputs[i].type.IsAssignableFrom(a.GetType())) return false;
                if (!Trait.IsWellbeingMatch(inputs[i].wellbeing, a.delivery.wellbeing)) return false;
                
                a = a.reactionTo;
            }
            
            // process memories
            for (int i = 0, len = memories.Count; i < len; i++)
            {
                bool condition = true;
                int time = me.Personality.GetTimeSinceActionInRecentMemory(memories[i].type, GetCharacterByActorType(action, memories[i].source),
                    GetCharacterByActorType(action, memories[i].target));

                // Same timing rule as ReactionBranch. Example: IfRecent(X).Within(5) passes with
                // time 3 and fails with time 8, where within 5 < 8 makes condition false.
                if (time == 0) condition = false;
                if (memories[i].within > 0 && memories[i].within < time) condition = false;
                if (memories[i].after > 0 && memories[i].after > time) condition = false;

                if (condition == memories[i].not)
                {
                    return false;
                }
            }
            
            // process predicates
            foreach (var predicate in predicatesBasic)
            {
                if (!predicate.Invoke()) return false;
            }
            
            foreach (var predicate in predicatesReaction)
            {
                if (!predicate.Invoke(action)) return false;
            }
            
            foreach (var predicate in predicatesMe)
            {
                if (!predicate.Invoke(me)) return false;
            }
            
            foreach (var predicate in predicatesMeAndThem)
            {
                if (!predicate.Invoke(me, action.target)) return false;
            }
            
            return true;
        }

        public ReactionDialogueOption If(Func<bool> predicate)
        {
            predicatesBasic.Add(predicate);
            return this;
        }

        public ReactionDialogueOption If(Func<Reaction, bool> predicate)
        {
            predicatesReaction.Add(predicate);
            return this;
        }

        public ReactionDialogueOption If(Func<Character, bool> predicate)
        {
            predicatesMe.Add(predicate);
            return this;
        }

        public ReactionDialogueOption If(Func<Character, Character, bool> predicate)
        {
            predicatesMeAndThem.Add(predicate);
            return this;
        }

        public ReactionDialogueOption To(ActorType relationshipType)
        {
            inputTracking.target = relationshipType;

            return this;
        }

        public ReactionDialogueOption From(ActorType relationshipType)
        {
            inputTracking.source = relationshipType;

            return this;
        }

        public ReactionDialogueOption IfRecent(Type type)
        {
            ReactionMemoryData data = new ReactionMemoryData()
            {
                type = type
            };
            inputTracking = data;
            memories.Add(data);

            return this;
        }

        public ReactionDialogueOption Within(int within)
        {
            inputTracking.within = within;
            return this;
        }

        public ReactionDialogueOption AfterTime(int after)
        {
            inputTracking.after = after;
            return this;
        }

        public ReactionDialogueOption Not()
        {
            inputTracking.not = !inputTracking.not;
            return this;
        }
        
        public ReactionDialogueOption After(Type type)
        {
            Input item = new Input();
            item.type = type;

            inputs.Add(item);
            
            return this;
        }

        /// <summary>
        /// Applies to the latest memory entry once any IfRecent has run, and otherwise to the last
        /// After entry; with neither, inputs.Last() throws.
        /// </summary>
        public ReactionDialogueOption IfWellbeingIs(WellbeingType wellbeingType)
        {
            if (inputTracking != null)
            {
                inputTracking.wellbeing = wellbeingType;
            }
            else
            {
                inputs.Last().wellbeing = wellbeingType;
            }

            return this;
        }

        public ReactionDialogueOption Say(params string[] dialogueOptions)
        {
            this.dialogueOptions = dialogueOptions.ToList();
            return this;
        }

        /// <summary>
        /// The delegate runs once, immediately, with the current me, so later changes to me do not
        /// refresh the lines.
        /// </summary>
        public ReactionDialogueOption Say(Func<Character, List<string>> getDialogueOptions)
        {
            dialogueOptions = getDialogueOptions.Invoke(me);
            return this;
        }
    }

    /// <summary>
    /// A condition on a remembered or preceding reaction. With the defaults source Other and target
    /// Me, it concerns any Reaction done by another character to the checking one, with no time
    /// limits.
    /// </summary>
    public class ReactionMemoryData
    {
        public Type type = typeof(Reaction);
        public ActorType source = ActorType.Other;
        public ActorType target = ActorType.Me;
        public RelationshipType relationshipType;
        public RelationshipState relationshipState;
        public WellbeingType wellbeing;
        /// <summary>
        /// A value of 0 disables the within and after limits.
        /// </summary>
        public int within = 0;
        public int after = 0;
        public bool not = false;
    }
    
    /// <summary>
    /// One output of ReactionBranch; not=true turns it into a removal of matching thoughts.
    /// </summary>
    public class ReactionThoughtData
    {
        public Type type = typeof(Reaction);
        public ActorType target = ActorType.Other;
        /// <summary>
        /// Impetus is drawn as a random int from this range when the thought is created.
        /// </summary>
        public Range impetus = new Range(1, 4);
        public float interest = 5f;
        public float interestMin = 0;
        public float odds = 100f;
        public bool not = false;
        public bool force = false;
    }
}
