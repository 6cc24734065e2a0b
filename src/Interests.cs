/*
 * Keeps a character's opinions on conversation topics as a dictionary from topic name to Interest,
 * generates a starting set at random, and works out how much a conversation about one topic
 * changes a relationship. DiscussInterest reads the initiator's score and changes the target's
 * interests in place. It leaves a message in result, a repeat flag in repeater and the topic in
 * the target's lastTopicTalkedAbout for the next call. The saving methods write the dictionary as
 * parallel key and id lists that FillReference pairs back by index.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Archmage
{
    public class Interests : ISaveable
    {
        #region SAVED ITEMS

        public Dictionary<string, Interest> interests = new Dictionary<string, Interest>();
        /// <summary>
        /// Message from the last DiscussInterest call; it is null when nothing changed or was
        /// discovered.
        /// </summary>
        public string result;
        string lastTopicTalkedAbout;

        #endregion

        #region TRANSIENTS
        /// <summary>
        /// Set to the topic by NewInterest; DiscussInterest clears it on the object it is called
        /// on.
        /// </summary>
        public string learnedInterest;
        /// <summary>
        /// True when the last DiscussInterest call hit the repeated-topic roll.
        /// </summary>
        public bool repeater;
        #endregion

        #region INTERESTS
        public static readonly string SmallTalk = "Small Talk";
        public static readonly string Politics = "Politics";
        public static readonly string Philosophy = "Philosophy";
        public static readonly string Magic = "Magic";
        public static readonly string Profession = "Profession";
        public static readonly string Relationships = "Relationships";
        public static readonly string Commerce = "Commerce";
        public static readonly string Nature = "Nature";
        public static readonly string Fashion = "Fashion";
        public static readonly string Travel = "Travel";
        public static readonly string FightingArts = "Fighting Arts";
        public static readonly string Needlepoint = "Needlepoint";
        public static readonly string Brewing = "Brewing";
        public static readonly string Food = "Food";
        public static readonly string Centaurs = "Centaurs";
        public static readonly string Monsters = "Monsters";
        public static readonly string Adventuring = "Adventuring";
        public static readonly string Music = "Music";
        public static readonly string Tales = "Tales";
        public static readonly string Astronomy = "Astronomy";
        public static readonly string History = "History";
        public static readonly string Fishing = "Fishing";
        public static readonly string Swimming = "Swimming";
        public static readonly string Hiking = "Hiking";
        public static readonly string Riding = "Riding";
        public static readonly string Gambling = "Gambling";
        public static readonly string Art = "Art";
        public static readonly string Hunting = "Hunting";

        public static List<string> AvailableInterests = GenerateListOfInterests();

        private static List<string> GenerateListOfInterests()
        {
            return new List<string> { Adventuring, Art, Astronomy, Brewing, Centaurs, Commerce, Fashion, FightingArts, Fishing, Food, Gambling, Hiking, History, Hunting, Magic, Monsters, Music, Nature, Needlepoint, Philosophy, Politics, Profession, Relationships, Riding, SmallTalk, Swimming, Tales, Travel };
        }
        #endregion

        #region INTERESTS METHODS

        /// <summary>
        /// Draws four mildly liked topics, one topic at score 5 and two disliked topics from a
        /// fresh list of all topics. Keys are written with the indexer, so if the same topic comes
        /// up twice only its last score is kept, and existing entries that are not drawn stay.
        /// </summary>
        public void GenerateInterests(System.Random random)
        {
            List<string> availableInterests = GenerateListOfInterests();

            string key;
            for(int i = 0; i < 4; i++)
            {
                key = random.Take(availableInterests);
                interests[key] = new Interest(key, random.RandomRange(1, 4));
            }
            // give them one thing they like a lot
            key = random.Take(availableInterests);
            interests[key] = new Interest(key, 5);

            key = random.Take(availableInterests);
            interests[key] = new Interest(key, random.RandomRange(-5, -1));

            key = random.Take(availableInterests);
            interests[key] = new Interest(key, random.RandomRange(-5, -1));
        }

        /// <summary>
        /// Only positive scores, highest first; zero and negative ones are left out.
        /// </summary>
        public List<Interest> GetLikedInterests()
        {
            return interests.Values
                .Where(x => x.score > 0)
                .OrderByDescending(x => x.score)
                .ToList();
        }
        public List<Interest> GetAllInterests()
        {
            return interests.Values
                .OrderByDescending(x => x.score)
                .ToList();
        }

        public List<string> GetLikedInterestNames()
        {
            return interests.Values
                .Where(x => x.score > 0)
                .OrderByDescending(x => x.score)
                .Select(x => x.name)
                .ToList();
        }

        public List<string> GetAllInterestNames()
        {
            return interests.Values
                .OrderByDescending(x => x.score)
                .Select(x => x.name)
                .ToList();
        }

        /// <summary>
        /// Appends each topic as name: score, marking discovered ones with an asterisk, e.g.
        /// Music*: 5.
        /// </summary>
        public void Output(StringBuilder s)
        {
            s.AppendFormat($"\n\t\tINTERESTS: ");
            foreach(string k in interests.Keys)
            {
                s.AppendFormat($"{k}{(interests[k].known == true ? "*" : "")}: {interests[k].score}, ");
            }
        }

        /// <summary>
        /// Gives the topic a score of -1 when the d20 roll is 5 or less and 1 otherwise, replacing
        /// any existing entry.
        /// </summary>
        public void NewInterest(string i)
        {
            int mod = 1;
            if(utility.d20() <= 5) mod = -1;
            interests[i] = new Interest(i, mod);

            learnedInterest = i;
        }

        /// <summary>
        /// Returns the relationship change for talking about topic i. The initiator must already
        /// hold i, because its score is read with the dictionary indexer, which throws for a
        /// missing key.
        /// </summary>
        public float DiscussInterest(string i, Character initiator, Character target)
        {
            float scoreChange = 0;

            learnedInterest = null;
            result = null;
            repeater = false;

            int selfscore = (int)initiator.Interests.interests[i].score;

            // When the target has no entry yet, a roll of 15 or more gives it one through
            // NewInterest, copies the initiator's score if that is negative, and marks it
            // discovered. This path always returns 0 and still records the topic as last talked
            // about, though repeater can be set.
            if(target.Interests.HasInterest(i) == false) // target doesn't know about that interest
            {
                if(utility.d20() >= 15) // on a 15 or higher, give the target an uneffected version of that interest
                {
                    target.Interests.NewInterest(i);
                    if(selfscore < 0) // if the player dislikes it, decrease the weight of the interest
                    {
                        target.Interests.interests[i].score = selfscore;
                    }
                    // discover this interest
                    target.Interests.interests[i].known = true;
                }
                if(i == target.Interests.lastTopicTalkedAbout)
                {
                    if(utility.d20() <= 10)
                    {
                        scoreChange /= 2f;

                        if(scoreChange == 0)
                        {
                            scoreChange = utility.RandomRange(-20, -5);
                        }
                        repeater = true;
                    }
                }

                scoreChange = 0;
                target.Interests.lastTopicTalkedAbout = i;
                return scoreChange;
            }

            int targetscore = (int)target.Interests.interests[i].score;
            // The lower of the two scores drives the result, so one side disliking the topic makes
            // the whole exchange negative.
            int bothscore = Math.Min(selfscore, targetscore); // the formula changes based on if both character like it.

            int sign = 1;
            if(bothscore < 0)
            {
                sign = -1;
            }

            // The change is 5 plus 2.56 times the square, signed by bothscore. Scores 3 and 5 give
            // bothscore 3 and 5 + 2.56 × 9 = 28.04, bothscore -2 gives -(5 + 10.24) = -15.24, and
            // bothscore 0 is set to 0 below.
            scoreChange = 5 + bothscore * .8f * bothscore * .8f * 4;
            scoreChange *= sign;

            if(bothscore == 0)
            {
                scoreChange = 0;
            }

            // Repeating the target's last topic halves the change on a roll of 10 or less. A
            // change that was 0 becomes a negative value from RandomRange(-20, -5) instead, and
            // repeater records that this happened.
            if(i == target.Interests.lastTopicTalkedAbout)
            {
                if(utility.d20() <= 10)
                {
                    scoreChange /= 2f;

                    if(scoreChange == 0)
                    {
                        scoreChange = utility.RandomRange(-20, -5);
                    }

                    repeater = true;
                }
            }

            // A separate roll can move the target's score: 18 or more raises it by 1 when the
            // change is positive, and a 1 lowers it by 1 and turns a positive change negative.
            int interestResult = utility.d20();
            int targetChange = 0;
            if(scoreChange > 0 && interestResult >= 18) targetChange = 1;
            if(interestResult == 1) 
            {
                targetChange = -1;
                if(scoreChange > 0)
                {
                    scoreChange *= -1;
                }
            }

            if(targetChange != 0)
            {
                target.Interests.interests[i].score += targetChange;
                result = $"{target.FirstName}'s interest in {i} {Tag.GoodBadNumber(targetChange, false, false)}\n";
            }
            // The target's interest always exists at this point, so an undiscovered one becomes
            // known and the discovery is appended to result.
            if(target.Interests.HasInterest(i) && target.Interests.interests[i].known == false)
            {
                target.Interests.interests[i].known = true;
                if(result == null)
                    result = "";
                result += $"Discovered {target.FirstName}'s interest in {i}.";
            }

            // A non-player initiator's own interest also becomes known, while the player's own
            // interests are left as they are.
            if(initiator is Player == false)
            {
                initiator.Interests.interests[i].known = true;
            }

            // Stored on the target, so the repeat check compares against the last topic anyone
            // raised with that character.
            target.Interests.lastTopicTalkedAbout = i;

            return scoreChange;
        }

        public bool HasInterest(string i)
        {
            return interests.ContainsKey(i);
        }

        /// <summary>
        /// Truncates the score toward zero before choosing a word, so 2.7 and 2.2 both map to like
        /// and -0.5 to disinterested; showScore prefixes the truncated number and a dash.
        /// </summary>
        public static string ScoreToDisplay(float score, bool showScore = true, bool capitalize = true)
        {
            score = (int)score;
            string result = "uh oh";
            if(score < -3) result = "hate";
            if(score.Between(-3,-1)) result = "dislike";
            if(score == 0) result = "disinterested";
            if(score == 1) result = "curious";
            if(score == 2) result = "like";
            if(score.Between(3,4)) result = "enjoy";
            if(score.Between(5,6)) result = "fascinated";
            if(score >= 7) result = "delight";

            if(capitalize) result = result.Capitalize();

            if(showScore) result = score.ToString() + " - " + result;

            return result;
        }

        /// <summary>
        /// Uses the same bands as ScoreToDisplay, phrased to follow a subject. Plural uses are and
        /// no verb ending, singular uses is and an s, so score 5 singular yields is fascinated by
        /// and score -4 plural yields hate.
        /// </summary>
        public static string ScoreToDisplayVerb(float score, bool plural = true)
        {
            string linkingVerb = "is ";
            string s = "s";
            if(plural)
            {
                linkingVerb = "are ";
                s = "";
            }
            score = (int)score;
            string result = "uh oh";
            if(score < -3) result = "hate" + s;
            if(score.Between(-3,-1)) result = "dislike" + s;
            if(score == 0) result = linkingVerb + "not interested in";
            if(score == 1) result = linkingVerb + "curious about";
            if(score == 2) result = "like" + s;
            if(score.Between(3,4)) result = "enjoy" + s;
            if(score.Between(5,6)) result = linkingVerb + "fascinated by";
            if(score >= 7) result = "delight" + s + " in";
            
            return result;
        }
        #endregion

        #region SAVING

        public virtual ulong CreateDataRow()
        {
            if(GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
            DataRow m_DR = new DataRow();
            GameSaveSystem.SaveRow(m_DR,this);
            
            m_DR.result = result;
            
            m_DR.lastTopicTalkedAbout = lastTopicTalkedAbout;
            
            // Keys and row ids go into two lists at matching positions, and a null Interest is
            // stored as id 0.
            m_DR.interestsKey = new List<string>();
            m_DR.interestsValue = new List<ulong>();
            if(interests != null)
            {
                foreach (KeyValuePair<string,Interest> e in interests)
                {
                    string ik = e.Key;
                    Interest iv = e.Value;
                    
                    m_DR.interestsKey.Add(ik);
                    m_DR.interestsValue.Add((iv != null) ? iv.CreateDataRow() : 0);
                }
            }
            
            return m_DR.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            DataRow m_DR = (row as DataRow);
            // Replaces the dictionary and rebuilds it by pairing the key and id lists by index; a
            // duplicate key would make Add throw.
            interests = new Dictionary<string, Interest>();
            if(m_DR.interestsKey != null)
            {
                for(int i = 0; i < m_DR.interestsKey.Count; i++)
                {
                    string ik = m_DR.interestsKey[i];
                    Interest iv;
                    iv = (GameSaveSystem.GetById(m_DR.interestsValue[i])) as Interest;
                    interests.Add(ik, iv);
                }
            }
        }
        
        [Serializable]
            public class DataRow : BaseDataRow
        {
            public string result;
            public string lastTopicTalkedAbout;
            public List<string> interestsKey;
            public List<ulong> interestsValue;
            
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            /// <summary>
            /// Copies only the plain fields; FillReference fills the interests dictionary
            /// afterwards.
            /// </summary>
            public override ISaveable Extract()
            {
                return new Interests(){
                    result = result,
                    lastTopicTalkedAbout = lastTopicTalkedAbout
                };
            }
        }
        #endregion
    }
}
