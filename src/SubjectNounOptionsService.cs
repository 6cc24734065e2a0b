/*
 * Answers NPC dialogue questions about a service, meaning a kind of building, such as where one is
 * and what it does. The lowercased subject name is looked up in services to get a BuildingType.
 * ExtractCategoryFromSubject then appends a suffix describing where that building is relative to
 * the player and collects the town and owner as contexts. The where-is handlers pass this adjusted
 * subject to GeneratePromptResponse or its text-candidate variant. Details uses the subject name
 * unchanged. The experts table links each service to one job for subject-matter lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;

namespace Archmage
{
    public class SubjectNounOptionsService : SubjectNounOptions
    {
        public SubjectNounOptionsService(string subjectName, int subjectId) : base(subjectName, subjectId)
        {}

        protected override DataType GetDataType()
        {
            return DataType.Service;
        }

        /// <summary>
        /// Routes WhereIs to WhereIsService and Details to InfoOnService.
        /// </summary>
        protected override List<(Question, Action)> GetQuestionsAndResponses()
        {
            return new List<(Question, Action)> 
            {
                (Question.WhereIs, WhereIsService),
                (Question.Details, InfoOnService)
            };
        }

        /// <summary>
        /// The text list is registered under WhereIs and its content is the where-is answers.
        /// </summary>
        protected override List<(Question, IEnumerable<string>)> GetQuestionsAndResponsesText()
        {
            return new List<(Question, IEnumerable<string>)>
            {
                (Question.WhereIs, WhereIsServiceText())
            };
        }

        #region General Dictionaries
        /// <summary>
        /// Keys are lowercase with no spaces. This file lowercases the subject but never strips
        /// spaces, so "Animal Trader" would not match "animaltrader".
        /// </summary>
        readonly Dictionary<string, BuildingType> services = new Dictionary<string, BuildingType>
        {
            {"alchemist", BuildingType.Alchemist},
            {"animaltrader", BuildingType.AnimalTrader},
            {"armorer", BuildingType.Armorer},
            {"artistworkshop", BuildingType.ArtistWorkshop},
            {"blacksmith", BuildingType.Blacksmith},
            {"brewer", BuildingType.Brewer},
            {"carpenter", BuildingType.Carpenter},
            {"conclave", BuildingType.Conclave},
            {"distiller", BuildingType.Distiller},
            {"docks", BuildingType.Docks},
            {"financialhouse", BuildingType.FinancialHouse},
            {"glassmakersworkshop", BuildingType.GlassMakersWorkshop},
            {"grainfield", BuildingType.GrainField},
            {"graveyard" , BuildingType.Graveyard},
            {"healer", BuildingType.Healer},
            {"herbalist", BuildingType.Herbalist},
            {"inn", BuildingType.Inn},
            {"jeweler", BuildingType.Jeweler},
            {"loggingcamp", BuildingType.LoggingCamp},
            {"marketplace", BuildingType.Marketplace},
            {"mine", BuildingType.Mine},
            {"monument", BuildingType.Monument},
            {"outfitter", BuildingType.Outfitter},
            {"papermaker", BuildingType.Papermaker},
            {"pasture", BuildingType.Pasture},
            {"quarry", BuildingType.Quarry},
            {"shipwright", BuildingType.Shipwright},
            {"slaver", BuildingType.Slaver},
            {"tailor", BuildingType.Tailor},
            {"theatre", BuildingType.Theatre},
            {"towncenter", BuildingType.TownCenter},
            {"weaponsmith", BuildingType.Weaponsmith},
            {"weaver", BuildingType.Weaver},
            {"winery", BuildingType.Winery},
        };
        
        /// <summary>
        /// Holds one job per service. animaltrader and marketplace both map to Merchant, and
        /// monument has no entry, so it gets no additional expert.
        /// </summary>
        readonly Dictionary<string, JobType> experts = new Dictionary<string, JobType>
        {
            {"alchemist", JobType.Alchemist},
            {"animaltrader", JobType.Merchant},
            {"armorer", JobType.Armorer},
            {"artistworkshop", JobType.Artist},
            {"blacksmith", JobType.Blacksmith},
            {"brewer", JobType.Brewer},
            {"carpenter", JobType.Carpenter},
            {"conclave", JobType.ConclaveChapterHead},
            {"distiller", JobType.Distiller},
            {"docks", JobType.Harbormaster},
            {"financialhouse", JobType.Moneylender},
            {"glassmakersworkshop", JobType.GlassMaker},
            {"grainfield", JobType.Fieldworker},
            {"graveyard" , JobType.Sexton},
            {"healer", JobType.Healer},
            {"herbalist", JobType.Herbalist},
            {"inn", JobType.Innkeeper},
            {"jeweler", JobType.Jeweler},
            {"loggingcamp", JobType.Logger},
            {"marketplace", JobType.Merchant},
            {"mine", JobType.Miner},
            {"outfitter", JobType.Outfitter},
            {"papermaker", JobType.Papermaker},
            {"pasture", JobType.Herder},
            {"quarry", JobType.Stonecutter},
            {"shipwright", JobType.Shipwright},
            {"slaver", JobType.Slaver},
            {"tailor", JobType.Tailor},
            {"theatre", JobType.TheatreDirector},
            {"towncenter", JobType.Mayor},
            {"weaponsmith", JobType.Weaponsmith},
            {"weaver", JobType.Weaver},
            {"winery", JobType.Vinter},
        };
        
        /// <summary>
        /// The extra condition is met only while the player is standing inside a building of the
        /// named type. Subjects missing from services fall through to false.
        /// </summary>
        protected override bool DoesNPCKnowAbout(string category)
        {
            if (base.DoesNPCKnowAbout(category))
                return true;
            
            string subject = subjectName.ToLower();

            if (services.ContainsKey(subject))
            {
                var type = services[subject];
                //If we're already here don't give answer
                if (Game.Instance.player.currentLocation is Building building && building.buildingType == type)
                    return true;
            }
            
            return false;
        }

        /// <summary>
        /// Unlike the resource version, the subject is not lowercased here, so it must already be
        /// lowercase to match a key.
        /// </summary>
        protected override List<JobType> GetAdditionalSubjectMatterExperts(string subject)
        {
            //The goal for this is so that a gardener knows what outfitters do because fieldworkers work with outfitters
            //Because no chain is used here, only the goal gets returned, instead of the gardener, merchant, fieldworker, and finally outfitter
            //None of the strings should therefore return multiple answers
            return experts.ContainsKey(subject) ? new List<JobType> { experts[subject] } : new List<JobType>();
        }
        #endregion

        #region Where Is Service

        /// <summary>
        /// The adjusted subject selects the answer, while subjectName and the contexts go along for
        /// text generation.
        /// </summary>
        void WhereIsService()
        {
            var (contexts, adjustedSubject) = ExtractCategoryFromSubject();

            GeneratePromptResponse(DataType.Service, Question.WhereIs, adjustedSubject, subjectName, contexts);
        }

        /// <summary>
        /// Returns every candidate transformed to text, without choosing one.
        /// </summary>
        IEnumerable<string> WhereIsServiceText()
        {
            var (contexts, adjustedSubject) = ExtractCategoryFromSubject();
            IEnumerable<string> possibleAnswers = GeneratePromptResponseCandidatesText(DataType.Service, Question.WhereIs, adjustedSubject, subjectName, contexts);
            return possibleAnswers.Select(x => TransformAnswerToText(x, subjectName, false, contexts));
        }
        #endregion

        (ITextGenContext[] contexts, string adjustedSubject) ExtractCategoryFromSubject()
        {
            // A subject not in services is returned lowercased with no suffix and no contexts.
            string subject = subjectName.ToLower();
            string adjustedSubject = subject;
            List<ITextGenContext> matchingContexts = new List<ITextGenContext>();

            if (services.ContainsKey(subject))
            {
                BuildingType buildingType = services[subject];
                Location currentLocation = Game.Instance.player.currentLocation;
                Town currentTown = Game.Instance.world.GetTown(currentLocation.Position);
                
                // Checks are ordered from nearest to farthest: inside such a building, then within
                // the current town, then elsewhere. For example, asking about "blacksmith" in a
                // town that has one gives "blacksmith-intown" with the town and the smith's owner
                // as contexts.
                if (currentLocation is Building currentBuilding && currentBuilding.buildingType == buildingType)
                {
                    adjustedSubject += "-here";
                }
                else if (currentTown != null && currentTown.buildingTypes.Contains(buildingType))
                {
                    adjustedSubject += "-intown";
                    matchingContexts.Add(currentTown);

                    // The town's buildingTypes list and its Buildings can disagree. When no
                    // building is found, error 861 is logged and only the town context is kept.
                    Building building = currentTown.Buildings.FirstOrDefault(x => x.buildingType == buildingType);
                    if (building == null)
                    {
                        DLogger.Error(861, $"Failed to find a {buildingType} despite having it in the town's list", ErrorSeverity.Severe, ProcessTag.ARCHMAGE);
                    }
                    else
                    {
                        Character owner = building.Owner;
                        if (owner == null)
                        {
                            // Filling positions may assign an owner to the building, changing
                            // world state so that the owner can be named in the answer.
                            building.FillPositions();
                            owner = building.Owner;
                        }

                        if(owner != null)
                            matchingContexts.Add(owner);
                        else
                            DLogger.Error(862, $"Failed to get an owner from {building} even after filling positions", ErrorSeverity.Severe, ProcessTag.ARCHMAGE);
                    }
                }
                else
                {
                    // The current town cannot match here because the previous branch already
                    // failed on it. OrderBy is stable, so towns at equal distance keep their world
                    // order.
                    Town closestTown = Game.Instance.world.towns.Where(x => x.buildingTypes.Contains(buildingType))
                                        .OrderBy(x => x.DistanceTo(Game.Instance.player.currentLocation)).FirstOrDefault();
                    if (closestTown != null)
                    {
                        adjustedSubject += "-elsewhere";
                        matchingContexts.Add(closestTown);
                    }
                    else
                    {
                        // No town in the world has this building type.
                        adjustedSubject += "-doesnotexist";
                    }
                }
            }
            
            return (matchingContexts.ToArray(), adjustedSubject);
        }
        
        #region Info On Service
        /// <summary>
        /// Uses the string-keyed overload with the raw subject name, no suffix and no contexts.
        /// </summary>
        void InfoOnService()
        {
            GeneratePromptResponse(DataType.Service.ToString(), Question.Details.ToString(), subjectName, subjectName);
        }
        #endregion
    }
}
