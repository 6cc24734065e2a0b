/*
 * Defines the bandit race. Its constructor replaces the habitat, preference and slang lists that
 * the base constructor loaded from the race's data file. Its overrides supply generated first
 * names, human meat, bodies left with a described wound, and a randomized text about the state of
 * a rescued prisoner. Saving writes only the population multiplier through the nested row type,
 * and loading builds a fresh RaceBandit, so every other field comes back from the data file and
 * this constructor.
 */
using System.Collections.Generic;
using Archmage.GameSaveSystems;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
    /// <summary>
    /// Bandit race. Compare to mankind; sentient, bipedal etc
    /// </summary>
    [System.Serializable]
    public class RaceBandit : Race {
        
        /// <summary>
        /// Picks from the slang list filled in the constructor instead of returning the base
        /// class's empty string.
        /// </summary>
        public override string Slang() {
            return utility.ChooseOne(slang);
        }
        
        public override string SlangPlural() {
            return utility.ChooseOne(slangPlural);
        }

        
        /// <summary>
        /// The base constructor has already run its JSON overwrite, so each list assigned below
        /// replaces whatever the data file held for that field.
        /// </summary>
        public RaceBandit() : base() {
            this.type = RaceType.Bandit;
            
            // A lair location qualifies if its environment is in this list or it has any feature
            // from the next list. For example, a Tundra location with a Forest feature still
            // qualifies.
            this.inhabitableEnvironmentTypes = new List<BaseEnvironments>() {
                BaseEnvironments.Grasslands,
                BaseEnvironments.Plains,
                BaseEnvironments.Bog
            };

            this.inhabitableFeatures = new List<EnvironmentFeatures>() {
                EnvironmentFeatures.Hill,
                EnvironmentFeatures.Mountain,
                EnvironmentFeatures.Forest
            };
        
            // These are stored as strings because DoesPreferToInhabitLocation matches them against
            // the location's environmental tags.
            this.preferredLocationFeatures = new List<string>() {
                EnvironmentTags.Abundant.ToSpacedString(),
                EnvironmentTags.Scenic.ToSpacedString(),
                EnvironmentFeatures.Forest.ToSpacedString()
            };
            
            this.slang = new List<string> {
                "villain",
                "outlaw",
                "crook",
                "filth",
                "criminal",
                "cur",
                "dog"
            };

            this.slangPlural = new List<string> {
                "villains",
                "outlaws",
                "crooks",
                "filth",
                "criminals",
                "curs",
                "dogs"
            };
        }

        /// <summary>
        /// Bandit lists itself, so ChooseSecondaryRace can return bandits. Any listed race whose
        /// populationMultiplier is 0 or less is dropped before the weighted pick.
        /// </summary>
        protected override List<RaceType> GetSecondaryRaceTypes() {
            return new List<RaceType>() {
                RaceType.Wolf,
                RaceType.Bandit
            };
        }
        
        /// <summary>
        /// Uses the world generator's shared name source rather than a per-race list, and passes
        /// the gender through.
        /// </summary>
        public override string GetCharacterFirstName(System.Random random, bool isMale) {
            return WorldGenerator.names.GenerateFirstName(random, isMale);
        }

        public override void HandleBody(Lair lair, Body c) {
            c.character.DropInventoryToGround();
            // The inventory is dropped first, then a randomly chosen wound phrase completes the
            // post-handling description.
            c.postHandledDescription = string.Format("The body {0}", Defiance.utility.Choose(new [] {
                "has one deep puncture",
                "has several rusty stab wounds",
                "magical burn marks",
                "has been cleaved almost in half",
                "is full of ancient arrows"
            }));
        }

        public override string GetPrisonerHandlingDescription(Character c) {
            var description = "TODO: ADD DESCRIPTION";
            // This is a d100 roll; rolls from 5 to 9 give the kindly-treated text and rolls under 5 the wounded text. Tokens
            // inserted by each branch are resolved before the shared pronoun replacements below.
            var result      = utility.d100();
            
            if (result >= 5 && result < 10) {
                description = @"The [captors] had been unusually kind to [him/her]. [He/She] was bound, but [more-or-less untouched]. Were the [captors] [softening]?";
                description = description.Replace("[more-or-less untouched]", "[qualifier][unharmed]");
                description = description.Replace("[qualifier]", Defiance.utility.Choose(new[] {"more or less", "mostly", "strangely"}));
                description = description.Replace("[unharmed]", Defiance.utility.Choose("untouched", "unscathed", "unharmed"));
                // Some of these choices carry a [him/her] token, which is resolved later by the
                // shared pronoun replacements.
                description = description.Replace("[softening]", Defiance.utility.Choose("softening", "getting careless", "going soft", "loosing their nerve", "afraid of [him/her]", "too busy to torment their prisoners") );                
            }
            else if (result < 5) {
                description = @"[He/She] [wasn't looking good]. [description]";
                description = description.Replace("[wasn't looking good]", Defiance.utility.Choose("wasn't looking good", " was looking rough", "had seen better days", "was very lucky you came along when you did"));
                // The chosen sentence can bring in [wounded-part] and pronoun tokens, so the next
                // line and the final replacements must run after this one. For example, the blood
                // sentence with "arm" becomes "[His/Her] arm was coated with blood." before the
                // pronoun step.
                description = description.Replace("[description]", Defiance.utility.Choose("[His/Her] [wounded-part] was coated with blood.", "[He/She] was coughing up blood when you came in.", "[He/She] looked like [he/she] hadn't eaten in [days]"));   
                description = description.Replace("[wounded-part]", Defiance.utility.Choose("hand", "arm", "leg", "head"));
            }
            else {
                // Every roll of 10 or more lands here.
                description = "It looked like [he/she] had [died of starvation]. There was nothing left to do, but bring the remains back to [his/her] loved ones.";
                description = description.Replace("[died of starvation]", Defiance.utility.Choose("died of starvation", "been drowned[ repeatedly]", "been stabbed to death", "been beaten within an inch of [his/her] life one too many times", "died in an attempt to break free", "been beheaded"));
                // This must run after the cause of death is chosen, because only the drowning
                // phrase carries this token. Otherwise the replace does nothing.
                description = description.Replace("[ repeatedly]", Defiance.utility.ChooseWeighted(new [] {"", " repeatedly"}));
            }

            // Replace is case-sensitive, so the lowercase and capitalized tokens are separate
            // steps, and the capitalized ones take the Capitalize() form of the pronoun.
            description = description.Replace("[captors]", namePlural);
            description = description.Replace("[he/she]", c.Pronoun);
            description = description.Replace("[He/She]", c.Pronoun.Capitalize());
            description = description.Replace("[his/her]", c.PronounPossessive);
            description = description.Replace("[His/Her]", c.PronounPossessive.Capitalize());
            description = description.Replace("[him/her]", c.PronounObject);           
            
            return description;
        }
        
 
        
        public override Item MeatType() {
            return new MeatHuman();
        }

        #region "Serialization"
        
        /// <summary>
        /// A race already written in this save pass returns its stored id, so shared references
        /// produce one row. The row keeps only populationMultiplier.
        /// </summary>
        public override ulong CreateDataRow() {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this]; 
            
            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseRaceRow(this);
            return row.id;
        }
        
        /// <summary>
        /// Extract runs the RaceBandit constructor again, which reloads the data file, and then
        /// restores the saved multiplier.
        /// </summary>
        public class DataRow : RaceDataRow {

            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract() {
                var race = new RaceBandit();
                SetBaseRace(race);
                return race;
            }
        }

        #endregion
    }
}
