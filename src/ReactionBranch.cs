/*
 * Builds, through chained calls, one conditional reaction rule for a character and applies it to
 * an incoming Reaction. Setup calls append entries to the input, memory, thought and output lists.
 * Not, To, From and Within edit the entry held in inputTracking, while WithImpetus and the similar
 * calls edit the last output. TryProcess checks the reaction chain, the character's recent memory,
 * its current thoughts and then the predicates, stopping at the first failure. Only when every
 * check passes does it remove or create thoughts, adjust emotions and optionally log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.Bard.Shared;
using Defiance;
using JetBrains.Annotations;

namespace Archmage
{
    public class ReactionBranch
    {
        /// <summary>
        /// Matched against the reaction chain: entry 0 against the processed reaction, entry 1
        /// against its reactionTo, and so on.
        /// </summary>
        public List<ReactionMemoryData> inputs = new List<ReactionMemoryData>();
        public List<ReactionMemoryData> memories = new List<ReactionMemoryData>();
        public List<ReactionThoughtData> outputs = new List<ReactionThoughtData>();
        public List<ReactionThoughtData> thoughts = new List<ReactionThoughtData>();
        /// <summary>
        /// Called with the reacting character and the processed reaction's target, or with its
        /// character when the target is null.
        /// </summary>
        public List<Func<Character, Character, bool>> predicates = new List<Func<Character, Character, bool>>();
        /// <summary>
        /// Receive the reaction the input walk ended on, which is the processed reaction itself
        /// when there are fewer than two inputs.
        /// </summary>
        public List<Func<Reaction, bool>> predicatesReaction = new List<Func<Reaction, bool>>();

        /// <summary>
        /// Applied after thoughts are created; AdjustEmotion uses Dictionary.Add, so adding the
        /// same emotion twice throws.
        /// </summary>
        public Dictionary<Emotion, float> emotionalAdjustments = new Dictionary<Emotion, float>();
        
        private const float InterestInPrimarySpeakerMultiplier = 2f;
        private const float InterestInPlayerMultiplier = 5f;
        
        private bool logWhenProcessed = false;
        private string logMessage;

        private bool limitOutputs = false;
        private int outputLimit = 0;
        
        /// <summary>
        /// Last entry made by IfRightAfter or IfNoRecent; Not, To, From, Within and
        /// IfDeliveryWellbeingIs edit it, so they must follow one of those calls.
        /// </summary>
        public ReactionMemoryData inputTracking;

        public ReactionBranch IfRightAfter(Type type)
        {
            ReactionMemoryData data = new ReactionMemoryData()
            {
                type = type
            };
            inputTracking = data;
            inputs.Add(data);

            return this;
        }

        public ReactionBranch Not()
        {
            inputTracking.not = !inputTracking.not;
            return this;
        }
        
        public ReactionBranch IfDeliveryWellbeingIs(WellbeingType wellbeingType)
        {
            inputTracking.wellbeing = wellbeingType;
            return this;
        }

        public ReactionBranch To(ActorType relationshipType)
        {
            inputTracking.target = relationshipType;

            return this;
        }

        public ReactionBranch From(ActorType relationshipType)
        {
            inputTracking.source = relationshipType;

            return this;
        }

        /// <summary>
        /// Adds a memory condition that passes only when no matching action is remembered, subject
        /// to any Within set after it.
        /// </summary>
        public ReactionBranch IfNoRecent(Type type)
        {
            ReactionMemoryData data = new ReactionMemoryData()
            {
                type = type,
                not = true
            };
            inputTracking = data;
            memories.Add(data);

            return this;
        }

        /// <summary>
        /// The branch fails if the character already has a thought like this type aimed at the
        /// default target Other, which resolves to the character who performed the reaction.
        /// </summary>
        public ReactionBranch IfNotThoughtIncludes(Type type)
        {
            thoughts.Add(new ReactionThoughtData()
            {
                type = type,
                not = true
            });

            return this;
        }

        public ReactionBranch AndReactBy(Type type)
        {
            ReactionThoughtData data = new ReactionThoughtData();
            data.type = type;
            outputs.Add(data);

            return this;
        }
        
        /// <summary>
        /// The random pick happens once, when the branch is built, so every later TryProcess
        /// creates the same type.
        /// </summary>
        public ReactionBranch AndReactByRandom(params Type[] types)
        {
            return AndReactBy(types.ToList().Choose());
        }

        /// <summary>
        /// Marked not=true, this output deletes matching thoughts in TryProcess instead of creating
        /// one.
        /// </summary>
        public ReactionBranch AndRemoveThoughtOf(Type type)
        {
            ReactionThoughtData data = new ReactionThoughtData();
            data.type = type;
            data.not = true;
            outputs.Add(data);

            return this;
        }

        public ReactionBranch AndExclaim(Type type)
        {
            ReactionThoughtData data = new ReactionThoughtData();
            data.type = type;
            data.force = true;
            outputs.Add(data);

            return this;
        }

        /// <summary>
        /// Defaults to ReactionExclaimWait and is forced like AndExclaim.
        /// </summary>
        public ReactionBranch AndWait(Type type = null)
        {
            if (type == null) type = typeof(ReactionExclaimWait);
            ReactionThoughtData data = new ReactionThoughtData();
            data.type = type;
            data.force = true;
            outputs.Add(data);

            return this;
        }

        /// <summary>
        /// This and the other output modifiers below edit the most recent output, so an
        /// AndReactBy-style call must come first.
        /// </summary>
        public ReactionBranch WithImpetus(float min = 10, float max = 10)
        {
            outputs[outputs.Count() - 1].impetus = new Range(min, max);

            return this;
        }

        public ReactionBranch Force(bool force = true)
        {
            outputs[outputs.Count() - 1].force = force;

            return this;
        }

        public ReactionBranch WithOdds(float odds = 50)
        {
            outputs[outputs.Count() - 1].odds = odds;

            return this;
        }

        /// <summary>
        /// Checks whether target plays the given role relative to the asker and the reaction;
        /// ActorType.Primary, and any role whose condition fails, give false.
        /// </summary>
        public bool IsActorType(Reaction action, Character target, Character asker, ActorType type)
        {
            return type switch
            {
                ActorType.Any => true,
                ActorType.Other when asker != target => true,
                ActorType.Me when asker == target => true,
                ActorType.None when target == null => true,
                ActorType.InitialSource when target == action.character => true,
                ActorType.InitialTarget when target == action.target => true,
                ActorType.Player when target == Game.Instance.player => true,
                _ => false
            };
        }

        /// <summary>
        /// Resolves a role to a concrete character for memory and thought lookups: Any and None
        /// yield null, Other means the character who performed the reaction, and Me and any
        /// unlisted role fall back to the asker.
        /// </summary>
        public Character GetCharacterByActorType(Reaction action, Character asker, ActorType type)
        {
            return type switch
            {
                ActorType.Any => null,
                ActorType.None => null,
                ActorType.Other => action.character,
                ActorType.InitialSource => action.character,
                ActorType.InitialTarget => action.target,
                ActorType.Player => Game.Instance.player,
                ActorType.Primary => SystemConversation.Instance.GetCharacterPrimary(),
                _ => asker,
            };
        }

        public ReactionBranch WithInterest(float interest)
        {
            outputs[outputs.Count() - 1].interest = interest;

            return this;
        }

        public ReactionBranch InterestMin(float interestMin)
        {
            outputs[outputs.Count() - 1].interestMin = interestMin;

            return this;
        }

        public ReactionBranch If(Func<Reaction, bool> test)
        {
            predicatesReaction.Add(test);
            return this;
        }

        public ReactionBranch If(Func<Character, Character, bool> test)
        {
            predicates.Add(test);
            return this;
        }

        /// <summary>
        /// Thought is not immediate upon reaction, but will come up after they think about it more
        /// </summary>
        /// <returns></returns>
        public ReactionBranch PutBackOfMind()
        {
            outputs[outputs.Count() - 1].interestMin = 1;
            outputs[outputs.Count() - 1].interest = 1;

            return this;
        }

        /// <summary>
        /// Only the memory check reads within, where a remembered time larger than it counts as no
        /// match.
        /// </summary>
        public ReactionBranch Within(int within)
        {
            inputTracking.within = within;
            return this;
        }

        public ReactionBranch AdjustEmotion(Emotion emotion, float value)
        {
            emotionalAdjustments.Add(emotion, value);
            return this;
        }

        /// <summary>
        /// Example: interest 5 on a thought aimed at the player becomes 25; other targets keep 5.
        /// </summary>
        public float GetCalculatedInterest(Reaction reaction, float interest)
        {
            // Interested extra if it's about the player
            if (reaction.target == Game.Instance.player)
            {
                interest *= InterestInPlayerMultiplier;
            }

            return interest;
        }

        public ReactionBranch LogWhenProcessed(string message = "")
        {
            logWhenProcessed = true;
            logMessage = message;
            return this;
        }
        
        public ReactionBranch LimitReactionsTo(int limit)
        {
            limitOutputs = true;
            outputLimit = limit;
            return this;
        }
        
        /// <summary>
        /// Returns false as soon as one check fails, before any side effect; true means removals,
        /// new thoughts, emotion changes and the optional log have all run.
        /// </summary>
        public bool TryProcess(Reaction action, [NotNull] Character me, Trait trait)
        {
            Reaction a = action;


            // process inputs one at a time
            for (int i = 0, len = inputs.Count(); i < len; i++)
            {
                // Steps one link back along reactionTo per input; a null link makes that entry
                // count as unmatched.
                if (i > 0) a = a?.reactionTo;

                // The whole match is compared with not, so a normal entry fails when unmatched and
                // a negated one fails when matched. With the defaults source Other and target Me,
                // the earlier reaction must come from someone other than me and be aimed at me.
                if ((a != null && inputs[i].type.IsAssignableFrom(a.GetType()) &&
                    IsActorType(action, a.character, me, inputs[i].source) &&
                    IsActorType(action, a.target, me, inputs[i].target) &&
                    Trait.IsWellbeingMatch(inputs[i].wellbeing, a.delivery.wellbeing)) ==
                    inputs[i].not) {
                    return false;
                }
            }

            // process memories
            for (int i = 0, len = memories.Count(); i < len; i++)
            {
                bool condition = true;
                int time = me.Personality.GetTimeSinceActionInRecentMemory(memories[i].type, GetCharacterByActorType(action, me, memories[i].source),
                    GetCharacterByActorType(action, me, memories[i].target));

                // A time of 0 is read as nothing remembered. Example: within 3 and time 5 make
                // condition false, so an IfNoRecent entry (not=true) passes.
                if (time == 0) condition = false;
                if (memories[i].within > 0 && memories[i].within < time) condition = false;
                // after rejects memories that are too recent: after 4 with time 2 counts as no
                // match.
                if (memories[i].after > 0 && memories[i].after > time) condition = false;

                if (condition == memories[i].not) return false;
            }

            // process thoughts
            for (int i = 0, len = thoughts.Count(); i < len; i++)
            {
                if (me.Personality.IsLikeThought(thoughts[i].type, GetCharacterByActorType(action, me, thoughts[i].target)) ==
                    thoughts[i].not) return false;
            }

            // process primary predicates
            foreach (var predicate in predicatesReaction)
            {
                if (!predicate.Invoke(a)) return false;
            }

            // process secondary predicates
            foreach (var predicate in predicates)
            {
                if (!predicate.Invoke(me, action.target ?? action.character)) return false;
            }

            List<ReactionThoughtData> outputsValid = new List<ReactionThoughtData>();
            
            // run through all thought options and filter out ones that shouldn't show up.
            // we do this first because if removal or odds is involved, we need to
            // filter those out before we create thoughts, so they don't conflict with enforced
            // thoughts.
            foreach (var output in outputs)
            {
                // Odds are rolled per output against utility.d100(), and the default 100 keeps the
                // output whenever the roll is at most 100. Removals run here, before any thought
                // is created, so a removal cannot delete a thought this same branch adds.
                if (output.odds >= utility.d100())
                {
                    if (output.not)
                    {
                        // Thoughts that remove
                        me.Personality.RemoveThoughts(output.type, GetCharacterByActorType(action, me, output.target));
                    }
                    else
                    {
                        outputsValid.Add(output);
                    }
                }
            }

            if (limitOutputs)
            {
                // Creates at most outputLimit thoughts, drawing each with Take(); with 3 valid
                // outputs and a limit of 2, two are created.
                for (int i = 0, len = Math.Min(outputsValid.Count, outputLimit); i < len; i++)
                {
                    CreateThought(action, me, outputsValid.Take());
                }
            }
            else
            {
                // now create all valid thoughts
                foreach (var output in outputsValid)
                {
                    CreateThought(action, me, output);
                }
            }

            // adjust emotions
            foreach (var item in emotionalAdjustments)
            {
                me.Personality.emotionalState.Adjust(item.Key, item.Value);
            }

            if (logWhenProcessed)
            {
                string msg = $"Processing ReactionBranch for reaction {action}";
                if (!string.IsNullOrWhiteSpace(logMessage))
                {
                    msg += $": {logMessage}";
                }
                DLogger.Log(msg, ProcessTag.Conversation);
            }
            
            // all passed
            return true;
        }

        /// <summary>
        /// Instantiates the output type through its parameterless constructor, so the type must
        /// derive from Reaction; the new reaction answers action and is aimed at the output's
        /// target role.
        /// </summary>
        private void CreateThought(Reaction action, Character me, ReactionThoughtData data)
        {
            Reaction react = (Reaction) Activator.CreateInstance(data.type);

            react.character = me;
            react.reactionTo = action;
            react.target = GetCharacterByActorType(action, me, data.target);
            react.delivery = new Reaction.Delivery();
            // Requires at least one trait; the first one becomes the delivery trait.
            react.delivery.traits = new List<Trait> {me.Personality.traits[0]};
            react.delivery.impetus = data.impetus.GetRandomInt(utility.random);
            react.delivery.force = data.force;

            react.Init();

            // Interest passes through GetCalculatedInterest with the new reaction, so the player
            // bonus depends on the new thought's own target.
            me.Personality.thoughts.Add(new Thought(react, GetCalculatedInterest(react, data.interest), data.interestMin));
        }
    }
}
