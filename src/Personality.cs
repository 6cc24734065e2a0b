/*
 * Holds a character's traits, queued thoughts and recent memory, and turns them into chosen
 * actions and spoken wording. Each thought carries an interest score. GetThought picks the most
 * interesting one and stamps its reaction with the character's current state,
 * GetTakeThoughtReaction removes it, and UpdateDecreaseInterestInThoughts wears interest down
 * until thoughts drop out. Reactions the character experiences are stored in recentMemory, which
 * feeds memory queries and story text. Traits come from a random pool that skips types already
 * held or declared incompatible, and saving and loading go through data rows, where Extract
 * restores scalar fields and FillReference then resolves saved ids to objects.
 */
using Defiance;
using Defiance.SaveSystem;
using Defiance.TextGen;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Archmage
{
    public class Personality : ISaveable
    {
        public string type;
        public Character character;
        public List<Trait> traits = new List<Trait>();
        protected int traitGainChance = 30;
        public EmotionalState emotionalState = new EmotionalState();
        public List<Thought> thoughts = new List<Thought>();
        public List<Reaction> recentMemory = new List<Reaction>();
        public float voicePitch;
        /// <summary>
        /// Interest given to thoughts from SetForcedAction; GetThought takes the highest interest,
        /// so a forced action is chosen ahead of any thought with lower interest.
        /// </summary>
        private int defaultInterestOnThoughtForForcedAction = 9999;
        public Personality()
        {
        }

        /// <summary>
        /// With no thoughts queued, the argument comes back as passed, possibly null, and
        /// unstamped. With a null argument the highest interest wins; the comparison is strict, so
        /// ties keep the earliest thought, e.g. interests [5, 9, 9] pick index 1.
        /// </summary>
        public Thought GetThought(Thought thought = null)
        {
            if (thoughts.Count == 0) return thought;
            if (thought == null)
            {
                thought = thoughts[0];
                for (int i = 1, count = thoughts.Count; i < count; i++)
                    if (thoughts[i].interest > thought.interest) thought = thoughts[i];
            }
            // Set these because as a static called reaction, it might not have been delivered with the values
            var reaction = thought.reaction;
            reaction.character = this.character;
            if (reaction.delivery == null) reaction.delivery = new Reaction.Delivery();
            // Wellbeing is refreshed on every call, even when a delivery already existed, so it
            // matches the moment the thought is read.
            reaction.delivery.wellbeing = reaction.character.GetWellbeingStatus();
            reaction.location = this.character.currentLocation;
            reaction.time = Game.Instance.Now;
            return thought;
        }


        /// <summary>
        /// Run this when the character has a chance to think.
        /// </summary>
        /// <returns></returns>
        public Reaction GetTakeThoughtReaction(Thought thought)
        {
            // Removing the thought stops a later GetThought from returning it again; a thought
            // that is not in the list still yields its reaction.
            var reaction = thought.reaction;

            // Then remove the thoughts and return the reaction
            if (thoughts.Contains(thought))
                thoughts.Remove(thought);
            return reaction;
        }
        public void UpdateDecreaseInterestInThoughts()
        {
            // Runs backwards so RemoveAt does not shift items not yet visited. Each call lowers
            // every interest by one, lifts it back to interestMin if it fell below, and drops the
            // thought at zero or less.
            for (int i = thoughts.Count - 1; i >= 0; i--)
            {
                // We want to do some processing with thoughts only after
                // they've dropped down, not forever or infinitely
                thoughts[i].interest--;
                if (thoughts[i].interest < thoughts[i].interestMin) thoughts[i].interest = thoughts[i].interestMin;
                // Checked after the clamp, so a thought whose interestMin is above zero is never
                // removed here. Examples: interest 1, min 0 becomes 0 and is removed; interest 5,
                // min 5 becomes 4, is lifted back to 5 and is kept.
                if (thoughts[i].interest <= 0) thoughts.RemoveAt(i);
            }
        }

        /// <summary>
        /// Not used just yet! This is called automatically
        /// when actions are processed from the world. You can 
        /// call many actions during one step, but this is only called
        /// when they're triggered (usually when this guy is attacked or
        /// someone talks to them)
        /// </summary>
        public void ProcessAction(Reaction action)
        {
            // Save to our recent memory
            recentMemory.Add(action);

            // Set new emotional state with trait modifiers
            GetTrait().ProcessReaction(action, character);
        }
        /// <summary>
        /// Used by ProcessAction to pick which of the held traits handles an incoming reaction.
        /// </summary>
        public Trait GetTrait()
        {
            return utility.ChooseOne(this.traits);
        }
        /// <summary>
        /// Compares exact runtime types, so a trait deriving from the requested type does not
        /// count.
        /// </summary>
        public bool HasTrait(Type type)
        {
            return traits.Where((trait) => { return trait.GetType() == type; }).Any();
        }
        /// <summary>
        /// The three AddRandom methods differ only in which TraitPool function supplies candidates;
        /// the shared work is in AddRandomTraitsFromSource.
        /// </summary>
        public virtual void AddRandomTraits(int amount)
        {
            var source = new Func<int, List<Type>, List<Trait>>(TraitPool.GetRandomTraits);
            AddRandomTraitsFromSource(amount, source);
        }
        public virtual void AddRandomGoodTraits(int amount)
        {
            var source = new Func<int, List<Type>, List<Trait>>(TraitPool.GetRandomGoodTraits);
            AddRandomTraitsFromSource(amount, source);
        }
        public virtual void AddRandomBadTraits(int amount)
        {
            var source = new Func<int, List<Type>, List<Trait>>(TraitPool.GetRandomBadTraits);
            AddRandomTraitsFromSource(amount, source);
        }
        /// <summary>
        /// The exclusion list is built once before the pool is asked, so traits returned together
        /// are not checked against each other here. Null entries are logged and dropped, so fewer
        /// than amount traits can be added.
        /// </summary>
        protected void AddRandomTraitsFromSource(int amount, Func<int, List<Type>, List<Trait>> traitSource)
        {
            var excludedTraits = GetExcludedTraits(this.traits);
            var newTraits = traitSource.Invoke(amount, excludedTraits);
            var checkedTraits = new List<Trait>();
            foreach (var trait in newTraits)
            {
                if (trait == null)
                {
                    DLogger.Error(441, $"Tried to add a null {nameof(Trait)} to {this}. Skipping over it.", ProcessTag.Design);
                    continue;
                }
                checkedTraits.Add(trait);
            }
            this.traits.AddRange(checkedTraits);
        }
        /// <summary>
        /// No exclusion check is made here, unlike the random paths, so a duplicate or incompatible
        /// trait can be added; only null is refused.
        /// </summary>
        public void AddSpecificTrait(Trait trait)
        {
            if (trait == null)
            {
                DLogger.Error(442, $"Tried to add a null {nameof(Trait)} to {this}.", options: new ProcessTag[] { ProcessTag.Design });
                return;
            }
            this.traits.Add(trait);
        }
        /// <summary>
        /// Returns the types of the given traits followed by every type each one lists as
        /// incompatible; repeats are kept.
        /// </summary>
        protected List<Type> GetExcludedTraits(List<Trait> traits)
        {
            var excludedTypes = traits.ConvertAll((x) => x.GetType());
            foreach (var trait in traits)
            {
                excludedTypes.AddRange(trait.traitsIncompatible);
            }
            return excludedTypes;
        }
        protected virtual void UpdateTraitGainChance(bool hasGainedTrait)
        {

        }
        public virtual void OnMajorBirthday()
        {

        }
        /// <summary>
        /// The delivery is replaced, marked as forced, and given this personality's traits list
        /// itself rather than a copy. The thought goes to the front with the forced-action
        /// interest, and GetThought keeps the earliest thought on a tie, so it beats any other
        /// thought of equal interest.
        /// </summary>
        public void SetForcedAction(Reaction reaction, string overrideDialogue = null)
        {
            reaction.character = this.character;
            reaction.delivery = new Reaction.Delivery() { traits = this.traits, wellbeing = this.character.GetWellbeingStatus(), force = true };
            var thought = new Thought(reaction, defaultInterestOnThoughtForForcedAction)
            {
                overrideDialogue = overrideDialogue
            };
            thoughts.Insert(0, thought);
        }

        /// <summary>
        /// Gets the like thought. That is, a thought of the same type of ACTION with the same target.
        /// That is different from "same action' because we don't want targets to exist if we're not
        /// interested in them.
        /// </summary>
        /// <returns>The like thought.</returns>
        /// <param name="reaction">Reaction.</param>
        /// <param name="target">Target.</param>
        public Thought GetLikeThought(Reaction reaction, Character target = null)
        {
            // Matches the exact reaction type; a null target accepts any target, and the first
            // match in list order is returned.
            foreach (var thought in thoughts)
            {
                if (reaction.GetType() != thought.reaction.GetType()) continue;
                if (target != null && target != thought.reaction.target) continue;
                return thought;
            }
            return null;
        }
        public bool IsLikeThought(Type reaction, Character target = null)
        {
            foreach (var thought in this.thoughts)
            {
                if (reaction != thought.reaction.GetType()) continue;
                if (target != null && target != thought.reaction.target) continue;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Runs backwards so removal keeps unvisited indices valid; every matching thought is
        /// removed, not only the first.
        /// </summary>
        public void RemoveThoughts(Type reactionType, Character target = null)
        {
            for (int i = thoughts.Count - 1; i >= 0; i--)
            {
                if (reactionType != thoughts[i].reaction.GetType()) continue;
                if (target != null && target != thoughts[i].reaction.target) continue;
                thoughts.RemoveAt(i);
            }
        }

        public bool IsActionInRecentMemory(Type reactionType, Character character = null, Character target = null)
        {
            return GetActionsInRecentMemory(reactionType, character, target).Count > 0;
        }
        /// <summary>
        /// Counts how far back the newest match sits. With five entries and the newest match at
        /// index 3 the result is 5 - 3 = 2, and a match in the last slot gives 1. With no match the
        /// result is 0.
        /// </summary>
        public int GetTimeSinceActionInRecentMemory(Type reactionType, Character character = null, Character target = null)
        {
            var rxns = GetActionsInRecentMemory(reactionType, character, target);
            if (rxns.Count == 0) return 0;
            return recentMemory.Count - recentMemory.IndexOf(rxns[0]);
        }
        /// <summary>
        /// Uses IsAssignableFrom, unlike the thought lookups, so subclasses of reactionType match
        /// too. Null character or target filters accept anyone.
        /// </summary>
        public List<Reaction> GetActionsInRecentMemory(Type reactionType, Character character = null, Character target = null)
        {
            var result = new List<Reaction>();
            // Scanning from the end puts results newest first, which
            // GetTimeSinceActionInRecentMemory relies on.
            for (int i = recentMemory.Count - 1; i >= 0; i--)
            {
                var rxn = recentMemory[i];
                if (!reactionType.IsAssignableFrom(rxn.GetType())) continue;
                if (character != null && character != rxn.character) continue;
                if (target != null && target != rxn.target) continue;
                result.Add(rxn);
            }
            return result;
        }

        /// <summary>
        /// The wording comes from a single trait picked by utility.Choose from the held traits.
        /// </summary>
        public string GetDialogueForReaction(Reaction reaction)
        {
            return utility.Choose(traits).GetDialogueForReaction(reaction, character);
        }
        public enum PointOfView { FirstPerson, SecondPerson, ThirdPerson }
        /// <summary>
        /// First person always gives "I". For second and third person a child is checked before a
        /// spouse, and third person adds "my". Any other case falls back to the other character's
        /// first name.
        /// </summary>
        public string GetNameForOther(Character other, PointOfView pointOfView = PointOfView.SecondPerson)
        {
            if (pointOfView == PointOfView.FirstPerson) return "I";

            if (pointOfView == PointOfView.SecondPerson)
            {
                if (character.HasChildren().Contains(other))
                    return other.IsMale ? "son" : "daughter";

                if (character.HasSpouse().AndIs(other))
                    return "honey";
            }
            else if (pointOfView == PointOfView.ThirdPerson)
            {
                if (character.HasChildren().Contains(other))
                    return "my " + (other.IsMale ? "son" : "daughter");

                if (character.HasSpouse().AndIs(other))
                    return "my spouse";
            }
            return other.FirstName;

        }
        public void CleanRecentMemory()
        {
            this.recentMemory.Clear();
        }
        /// <summary>
        /// person selects entry person - 1 of each two-entry table, so it must be 1 or 2: 1 gives
        /// the form of address and the default 2 gives the "my ..." or descriptive form. isObject
        /// only matters when other is this character.
        /// </summary>
        public string GetPersonTerm(Character other, bool isObject = false, byte person = 2)
        {

            if (this.character == other) return isObject ? "me" : "I";

            string[] strings;
            // Checks run in order: stranger, spouse, own child, parent, romantic, then first name.
            // A spouse who is also romantic therefore gets the spouse wording, and the romantic
            // lookup below can rely on the relationship entry existing.
            if (!character.relationships.ContainsKey(other))
            {
                strings = new string[] { "stranger",
                    utility.Choose(new string[]{ "a stranger", "someone", "somebody", other.IsMale? "a man" : "a woman" })};
                return strings[person - 1];
            }
            if (this.character.HasSpouse().AndIs(other))
            {
                strings = new string[] { "dear", other.IsMale ? "my husband" : "my wife" };
                return strings[person - 1];
            }

            if (this.character.HasChildren().Contains(other))
            {
                strings = new string[] { other.IsMale ? "son" : "daughter", other.IsMale ? "my son" : "my daughter" };
                return strings[person - 1];
            }
            if (other.HasChildren().Contains(this.character))
            {
                strings = new string[] { other.IsMale ? "father" : "mother", other.IsMale ? "my father" : "my mother" };
                return strings[person - 1];
            }
            if (this.character.relationships[other].romantic)
            {
                strings = new string[] { utility.Choose("dear", "honey", "sweetie"), other.IsMale ? "my boyfriend" : "my girlfriend" };
                return strings[person - 1];
            }
            return other.FirstName;
        }
        /// <summary>
        /// Only the current location gives "here". The work and home branches test where the
        /// character is, not the location passed in, and only the work phrase names that location.
        /// </summary>
        public string GetLocationTerm(Location location)
        {
            if (this.character.currentLocation == location)
                return utility.Choose("here", "right here", "right at this spot");
            if (character.IsAtWork())
                return utility.Choose((string.Format("my workplace, {0}", location.name)), "my job");
            if (character.IsAtHome())
                return utility.Choose(("my home"), "my house");
            return location.name;
        }
        /// <summary>
        /// Works on a copy so recentMemory is untouched. Reactions stamped with the current time
        /// are dropped. When a listener is given, memories in which they were actor or target are
        /// dropped as well. Returns null when nothing is left.
        /// </summary>
        public Reaction GetRecentMemory(Character to = null)
        {
            var reaction = new List<Reaction>(this.recentMemory);
            reaction.RemoveAll(x => x.time == Game.Instance.Now);
            if (to != null) reaction.RemoveAll(x => x.character == to || x.target == to);
            if (reaction.Count == 0) return null;
            return utility.ChooseWeighted(reaction);
        }
        /// <summary>
        /// Returns null when there is no suitable memory. Otherwise it builds a text structure told
        /// from this character, with the memory's actor as noun, its target as object, its time,
        /// and the Greet verb list.
        /// </summary>
        public string GetRecentMemoryAsStory(Character to = null)
        {
            var rand = utility.NewRandom();
            var rxn = GetRecentMemory(to);
            if (rxn == null) return null;
            return Defiance.TextGen.TextGen.GenerateFromStructures(rand, new Defiance.TextGen.TextGen.Structure()
            {
                source = this.character,
                nouns = new List<object>() { rxn.character },
                objects = new List<object>() { rxn.target },
                verbs = new List<Func<List<Verb>>>() { Verb.Greet },
                worldDate = rxn.time
            });
        }
        /// <summary>
        /// One random trait is added before character is set; trait choice here does not read the
        /// character. Voice pitch is drawn from 0.25 to 1.5 for male characters and from 1.25 to 3
        /// otherwise.
        /// </summary>
        public static Personality Generate(System.Random random, Character character)
        {
            Personality p = new Personality();
            p.AddRandomTraits(1);
            p.character = character;
            var range = character.IsMale ? (0.25f, 1.50f) : (1.25f, 3f);
            p.voicePitch = utility.RandomRangePrecision(random, range.Item1, range.Item2);
            return p;
        }

        /// <summary>
        /// Puts each trait on its own line, each prefixed by a newline; gives an empty string when
        /// there are no traits.
        /// </summary>
        public override string ToString()
        {
            string result = "";
            foreach (var trait in this.traits)
            {
                result += $"\n{trait.ToString()}";
            }
            return result;
        }

        /// <summary>
        /// An object already written returns its recorded id, so a personality reached through
        /// several references is saved once.
        /// </summary>
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
            var row = new PersonalityDataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBasePersonalityRow(this);
            return row.id;
        }
        /// <summary>
        /// Runs after Extract has created the object and resolves the ids stored in the row back
        /// into the emotional state, the character and the three lists.
        /// </summary>
        public virtual void FillReference(BaseDataRow row)
        {
            var personData = row as PersonalityDataRow;
            this.emotionalState = GameSaveSystem.GetById(personData.emotionalState) as EmotionalState;
            this.character = GameSaveSystem.GetById(personData.character) as Character;
            GameSaveSystemExtensions.ToReferencedObject(traits, personData.traits);
            GameSaveSystemExtensions.ToReferencedObject(thoughts, personData.thoughts);
            GameSaveSystemExtensions.ToReferencedObject(recentMemory, personData.recentMemory);
        }
        /// <summary>
        /// References are stored as ids, with 0 marking a missing emotional state or character.
        /// </summary>
        public class PersonalityDataRow : BaseDataRow
        {
            public string type;
            public ulong emotionalState;
            public ulong character;
            public List<ulong> traits = new List<ulong>();
            public List<ulong> thoughts = new List<ulong>();
            public List<ulong> recentMemory = new List<ulong>();
            public int traitGainChance;
            public float voicePitch;
            public PersonalityDataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(PersonalityDataRow).ToString();
            }
            public override ISaveable Extract()
            {
                var personality = new Personality();
                SetBasePersonality(personality);
                return personality;
            }
            /// <summary>
            /// Copies scalar fields only and leaves references to FillReference; subclass rows
            /// reuse it so loading stays the same across personality kinds.
            /// </summary>
            public virtual void SetBasePersonality(Personality personality)
            {
                personality.type = type;
                personality.traitGainChance = this.traitGainChance;
                personality.voicePitch = this.voicePitch;
            }
            /// <summary>
            /// Asking each referenced object for its row id saves those objects too, if they were
            /// not already saved.
            /// </summary>
            public virtual void SetBasePersonalityRow(Personality personality)
            {
                type = personality.type;
                traitGainChance = personality.traitGainChance;
                voicePitch = personality.voicePitch;
                this.emotionalState = personality.emotionalState?.CreateDataRow() ?? 0;
                this.character = personality.character?.CreateDataRow() ?? 0;
                GameSaveSystemExtensions.ToID(traits, personality.traits);
                GameSaveSystemExtensions.ToID(thoughts, personality.thoughts);
                GameSaveSystemExtensions.ToID(this.recentMemory, personality.recentMemory);
            }
        }
    }
    /// <summary>
    /// The player's personality starts with TraitPool.defaultTrait instead of random traits. It
    /// saves through its own row type, so loading recreates a PlayerPersonality.
    /// </summary>
    public class PlayerPersonality : Personality
    {
        /// <summary>
        /// Used by DataRow.Extract when loading; it adds no default trait, so traits come only from
        /// the saved row through FillReference.
        /// </summary>
        [ForSerializationOnly]
        private PlayerPersonality() { }
        public PlayerPersonality(Player player)
        {
            character = player;
            this.traits.Add(TraitPool.defaultTrait);
        }
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBasePersonalityRow(this);
            return row.id;
        }
        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
        }
        public class DataRow : PersonalityDataRow
        {
            /// <summary>
            /// Runs after the PersonalityDataRow constructor, so the id and rowType set here
            /// replace the base ones, and rowType names this subclass.
            /// </summary>
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                var personality = new PlayerPersonality();
                SetBasePersonality(personality);
                return personality;
            }
        }
    }
}
