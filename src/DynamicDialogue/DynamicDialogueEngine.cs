/*
 * Builds an NPC's dialogue line for a given objective from spreadsheet data. GetLineForObjective
 * picks one template for the objective. FillTemplateText then fills each bracketed placeholder in
 * one of two ways: directly with the current NPC's name or pronoun, or with a fragment whose
 * parameters match the placeholder's colon-separated tokens. A fragment is kept only when every
 * parameter it carries passes IsTokenValid against the current game state; that method dispatches
 * to mood, occupation, relationship, rival and topic-tracker checks. LoadData must run before any
 * lookup, because it fills the fragment and template tables and hooks tracker disposal to session
 * close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Archmage.Legacy;
using Defiance;

namespace Archmage.DynamicDialogue
{
    public static class DynamicDialogueEngine
    {
        public static DynamicTopicTracker topicTracker = new DynamicTopicTracker();

        /// <summary>
        /// Fragments, templates and tracker data are loaded in that order. OnCloseSession is then
        /// subscribed so that DynamicTopicTracker.Dispose runs when the session closes.
        /// </summary>
        public static void LoadData()
        {
            DynamicDialogueLine.LoadData();
            DynamicDialogueTemplate.LoadData();
            DynamicTopicTracker.LoadData();

            ApplicationMaster.Instance.OnCloseSession += Dispose;
        }

        /// <summary>
        /// Returns a new list of templates whose objective matches exactly; the list is empty when
        /// none match.
        /// </summary>
        public static List<DynamicDialogueTemplate> GetTemplatesForObjective(string objective)
        {
            return DynamicDialogueTemplate.Get(objective);
        }

        /// <summary>
        /// Picks a template for the objective and fills in its replacements.
        /// </summary>
        /// <param name="objective"></param>
        public static string GetLineForObjective(string objective)
        {
            var templates = GetTemplatesForObjective(objective);
            // Replacements are rebuilt for every candidate template, not just the chosen one, so
            // each template's replacement list matches its current text.
            foreach (var template in templates)
            {
                template.ProcessReplacements();
            }
            // When ChooseOne yields null, for example because no template matches the objective,
            // the caller gets an empty string rather than null.
            var template_ = templates.ChooseOne();
            if (template_ == null)
            {
                return string.Empty;
            }
            return FillTemplateText(template_);
        }

        /// <summary>
        /// Placeholders are handled in order of appearance. string.Replace swaps every occurrence
        /// of the same placeholder at once, so a template that uses [npc] twice gets the name in
        /// both places.
        /// </summary>
        public static string FillTemplateText(DynamicDialogueTemplate template)
        {
            var line = template.text;
            foreach (var replacement in template.replacements)
            {
                // Direct replacements win, so a placeholder like [He] never searches the fragment
                // table.
                var directReplacement = TryDirectReplacement(replacement.text);
                if (directReplacement != null)
                {
                    line = line.Replace($"[{replacement.text}]", directReplacement);
                    continue;
                }
                
                // Get all lines for this replacement.
                var allLines = DynamicDialogueLine.GetLineFragments(replacement.tokens);

                // GetLineFragments returns null when nothing matches. The filter turns that into
                // an empty list, so ChooseOne sees no candidates.
                var validLines = FilterLinesBasedOnGameState(allLines, replacement.tokens.Count);

                // Choose one if we further whittled it down
                var chosenLine = validLines.ChooseOne();

                // With no surviving fragment, the placeholder's own text is inserted without
                // brackets; for example, [Mood:Happy] becomes Mood:Happy.
                var fragment = chosenLine?.text ?? replacement.text;
                // Fragments may carry their own [npc] or pronoun placeholders, and only those are
                // resolved here. Any other bracketed text in a fragment stays as it is.
                fragment = ParseFragmentForDirectReplacements(fragment);

                line = line.Replace($"[{replacement.text}]", fragment);
            }
            return line;
        }

        /// <summary>
        /// Returns each bracket's inner text in order, without the brackets. For "Hi [npc],
        /// [Mood:Happy]" it yields npc and Mood:Happy. Empty brackets [] don't match, because the
        /// group needs at least one character.
        /// </summary>
        public static List<string> ExtractVariables(string s)
        {
            var pattern = @"\[([^\[\]]+)\]";
            var list = new List<string>();

            foreach (Match match in Regex.Matches(s, pattern))
            {
                list.Add(match.Groups[1].Value);
            }

            return list;
        }

        /// <summary>
        /// Some directives don't make sense from a CSV file, so just replace manually.
        /// </summary>
        /// <param name="fragment"></param>
        /// <returns></returns>
        static string ParseFragmentForDirectReplacements(string fragment)
        {
            var vars = ExtractVariables(fragment);
            foreach (var v in vars)
            {
                var directReplacement = TryDirectReplacement(v);
                if (directReplacement != null)
                {
                    fragment = fragment.Replace($"[{v}]", directReplacement);
                }
            }
            return fragment;
        }

        /// <summary>
        /// Only "npc" is compared ignoring case. The pronoun keys are case-sensitive, so [He] and
        /// [he] pick the capitalised or lowercase form, while [HE] returns null and falls through
        /// to fragment lookup. Every hit reads Game.Instance.CurrentNPC, so a current NPC must be
        /// set.
        /// </summary>
        static string TryDirectReplacement(string replacement)
        {
            if (replacement.Equals("npc", StringComparison.OrdinalIgnoreCase))
            {
                return Game.Instance.CurrentNPC.FirstName;
            }
            
            if (replacement.Equals("He"))
            {
                return Game.Instance.CurrentNPC.He;
            }

            if (replacement.Equals("he"))
            {
                return Game.Instance.CurrentNPC.he;
            }

            if (replacement.Equals("His"))
            {
                return Game.Instance.CurrentNPC.His;
            }

            if (replacement.Equals("his"))
            {
                return Game.Instance.CurrentNPC.his;
            }
            return null;
        }

        /// <summary>
        /// We filter templates by which ones fit our game state. So if an NPC is in whatever mood we're talking about
        /// their mood, but they have a different rivalry level with us, we toss that template out for a more ideal one.
        /// </summary>
        /// <param name="allLines"></param>
        /// <param name="tokensUsed"></param>
        /// <returns></returns>
        static List<DynamicDialogueLine> FilterLinesBasedOnGameState(List<DynamicDialogueLine> allLines, int tokensUsed)
        {
            var result = new List<DynamicDialogueLine>();
            if (allLines == null)
            {
                return result;
            }
            foreach (var line in allLines)
            {
                // Lines with blank text are dropped, including rows whose null text ValidateRow
                // turned into an empty string.
                if (string.IsNullOrWhiteSpace(line.text))
                {
                    continue;
                }
                
                var parameters = GetParamsAsList(line);

                // Before we even consider adding the line, let's iterate over the full line to see if it meets
                // the criteria for the state of the game. There's a good chance it doesn't if it has more tokens.
                var isValid = true;
                // Each parameter is checked together with the one after it, which serves as the
                // argument when the current one is a query. For Mood, Happy, Relationship, Friend
                // the checks are (Mood, Happy), (Happy, Relationship), (Relationship, Friend) and
                // (Friend, null). Value tokens like Happy match no query and pass, so only the
                // query pairs decide.
                for (var j = 0; j < parameters.Count; j++)
                {
                    var currToken = parameters[j];
                    string nextToken = null;
                    if (j + 1 < parameters.Count)
                    {
                        nextToken = parameters[j + 1];
                    }

                    // One failing check rejects the whole line, and the break skips the remaining
                    // parameters.
                    if (!IsTokenValid(currToken, nextToken))
                    {
                        isValid = false;
                        break;
                    }
                }
                
                if (isValid)
                {
                    result.Add(line);
                }
            }
            return result;
        }

        /// <summary>
        /// Param1 is always included, even if blank. After that, parameters are taken in order up
        /// to the first blank one, so a line with param2 blank and param3 set yields only param1.
        /// </summary>
        static List<string> GetParamsAsList(DynamicDialogueLine line)
        {
            var parameters = new List<string> { line.param1 };

            if (string.IsNullOrWhiteSpace(line.param2))
                return parameters;
            parameters.Add(line.param2);

            if (string.IsNullOrWhiteSpace(line.param3))
                return parameters;
            parameters.Add(line.param3);

            if (string.IsNullOrWhiteSpace(line.param4))
                return parameters;
            parameters.Add(line.param4);

            if (string.IsNullOrWhiteSpace(line.param5))
                return parameters;
            parameters.Add(line.param5);

            if (string.IsNullOrWhiteSpace(line.param6))
                return parameters;
            parameters.Add(line.param6);

            if (string.IsNullOrWhiteSpace(line.param7))
                return parameters;
            parameters.Add(line.param7);

            return parameters;
        }

        /// <summary>
        /// Evaluate whether the token is valid against the current game state.
        /// </summary>
        /// <param name="query"></param>
        /// <param name="parameter"></param>
        /// <returns>True if this token describes the game state or a token cannot be interpreted</returns>
        static bool IsTokenValid(string query, string parameter)
        {
            // The first query that matches decides, and any query not listed here returns true, so
            // unknown tokens never reject a line. The argument is the following parameter, which
            // is null when the query is the line's last parameter.
            if (query.Equals("Mood", StringComparison.OrdinalIgnoreCase))
            {
                return EvaluateMood(parameter);
            }

            if (query.Equals("Occupation", StringComparison.OrdinalIgnoreCase) ||
                query.Equals("Offer", StringComparison.OrdinalIgnoreCase))
            {
                return EvaluateOccupation(parameter);
            }

            if (query.Equals("Offer", StringComparison.OrdinalIgnoreCase))
            {
                return EvaluateOffer(parameter);
            }

            if (query.Equals("Relationship", StringComparison.OrdinalIgnoreCase))
            {
                return EvaluateRelationship(parameter);
            }

            // Unlike its neighbours, QuestProgress is matched case-sensitively.
            if (query.Equals("QuestProgress"))
            {
                return EvaluateQuestProgress(parameter);
            }

            // For economy, unrest, resources and enemy tokens, the query itself names the state,
            // so it is passed instead of the following parameter.
            if (query.IsOneOf("EconomyBad", "EconomyNeutral", "EconomyGood"))
            {
                return EvaluateEconomy(query);
            }

            if (query.IsOneOf("UnrestHigh", "UnrestMedium", "UnrestLow"))
            {
                return EvaluateUnrest(query);
            }

            if (query.IsOneOf("ResourcesScarce", "ResourcesModerate", "ResourcesAbundant"))
            {
                return EvaluateResources(query);
            }

            if (query.IsOneOf("EnemiesPlentiful", "EnemiesModerate", "EnemiesScarce"))
            {
                return EvaluateEnemyDensity(query);
            }

            if (query.Equals("Flattery", StringComparison.OrdinalIgnoreCase))
            {
                return EvaluateFlattery(parameter);
            }

            if (query.Equals("Attacked", StringComparison.OrdinalIgnoreCase))
            {
                return EvaluateAttacked(parameter);
            }

            if (query.Equals("PlayerNeed", StringComparison.OrdinalIgnoreCase))
            {
                return EvaluatePlayerNeed(parameter);
            }

            if (query.Equals("PlayerWeapon", StringComparison.OrdinalIgnoreCase))
            {
                return EvaluateWeapon(parameter);
            }

            if (query.Equals("PlayerGarb", StringComparison.OrdinalIgnoreCase))
            {
                return EvaluateGarb(parameter);
            }

            if (query.Equals("Renown", StringComparison.OrdinalIgnoreCase))
            {
                return EvaluateRenown(parameter);
            }

            if (query.Equals("Wealth", StringComparison.OrdinalIgnoreCase))
            {
                return EvaluateWealth(parameter);
            }

            if (query.Equals("Esteem", StringComparison.OrdinalIgnoreCase))
            {
                return EvaluateEsteem(parameter);
            }

            if (query.Equals("PlayerDeed", StringComparison.OrdinalIgnoreCase))
            {
                return EvaluateDeeds(parameter);
            }

            if (query.Equals("TimeSinceLastVisit", StringComparison.OrdinalIgnoreCase))
            {
                return EvaluateTimeSinceLastVisit(parameter);
            }

            if (query.Equals("PurchaseSize", StringComparison.OrdinalIgnoreCase))
            {
                return EvaluatePurchaseSize(parameter);
            }

            if (query.Equals("Rival", StringComparison.OrdinalIgnoreCase))
            {
                return EvaluateRival(parameter);
            }

            return true;
        }

        static bool EvaluateMood(string token)
        {
            // A token that isn't a Brain.Mood name, including null, fails this case-sensitive
            // parse and is treated as no constraint, so the line is accepted.
            if (!System.Enum.TryParse<Brain.Mood>(token, out var mood))
            {
                // We don't recognize this token, null case
                return true;
            }
            var npc = Game.Instance.CurrentNPC;
            return npc.brain.mood == mood;
        }

        static bool EvaluateOccupation(string token)
        {
            var npc = Game.Instance.CurrentNPC;
            var location = Game.Instance.player.currentLocation;

            // A soldier matches "Soldier" wherever the player is, before location is considered.
            if (npc.Job is JobSoldier && token.Equals("Soldier", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // Outside any building, only "Neutral" is accepted.
            if (!(location is Building building))
            {
                return token.Equals("Neutral", StringComparison.OrdinalIgnoreCase);
            }

            // At docks or a shipwright, the four maritime tokens are decided by job alone, whether
            // or not the NPC owns the building. Other tokens fall through to the ownership checks
            // below.
            if (building is Docks || building is Shipwright)
            {
                if (token.Equals("Shipwright", StringComparison.OrdinalIgnoreCase))
                {
                    return npc.Job is JobShipwright;
                }
                if (token.Equals("Ship Captain", StringComparison.OrdinalIgnoreCase))
                {
                    return npc.Job is JobShipCaptain;
                }
                if (token.Equals("Fisherman", StringComparison.OrdinalIgnoreCase))
                {
                    return npc.Job is JobFisherman;
                }
                if (token.Equals("Harbormaster", StringComparison.OrdinalIgnoreCase))
                {
                    return npc.Job is JobHarbormaster;
                }
            }

            // An NPC who isn't the building's owner only matches "Neutral".
            if (npc != building.Owner)
            {
                return token.Equals("Neutral", StringComparison.OrdinalIgnoreCase);
            }

            // The owner of an animal trader matches only "Animal Trader" and skips the job checks
            // below.
            if (building is AnimalTrader)
            {
                return token.Equals("Animal Trader", StringComparison.OrdinalIgnoreCase);
            }

            if (token.Equals("Banker", StringComparison.OrdinalIgnoreCase))
            {
                return npc.Job is JobMoneylender;
            }

            if (token.Equals("Chaptermaster", StringComparison.OrdinalIgnoreCase))
            {
                return npc.Job is JobConclaveChapterHead;
            }

            // Any remaining token must equal the job's data id, ignoring case.
            if (token.Equals(npc.Job.data.id, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        static bool EvaluateOffer(string token)
        {
            var npc = Game.Instance.CurrentNPC;
            if (!npc.Job.IsAbleToProvideServices())
            {
                return false;
            }
            return EvaluateOccupation(token);
        }

        static bool EvaluateRelationship(string token)
        {
            var npc = Game.Instance.CurrentNPC;
            var rel = npc.RelationshipWithPlayer();
            // With no relationship record, only "No Opinion" passes. Otherwise the token must
            // equal the state's ToSpacedString text, ignoring case.
            if (rel == null)
            {
                return token.Equals("No Opinion", StringComparison.OrdinalIgnoreCase);
            }

            var relConvert = rel.GetState().ToSpacedString();
            return token.Equals(relConvert, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// This check and most of the later ones hand the token to the tracker of the named type
        /// through DynamicTopicTracker.EvaluateTopic, which decides against that tracker's state.
        /// </summary>
        static bool EvaluateQuestProgress(string token)
        {
            return DynamicTopicTracker.EvaluateTopic<TopicTrackerQuest>(token);
        }

        static bool EvaluateEconomy(string token)
        {
            return DynamicTopicTracker.EvaluateTopic<TopicTrackerEconomy>(token);
        }

        static bool EvaluateUnrest(string token)
        {
            return DynamicTopicTracker.EvaluateTopic<TopicTrackerUnrest>(token);
        }

        static bool EvaluateResources(string token)
        {
            return true;
        }

        static bool EvaluateEnemyDensity(string token)
        {
            return true;
        }

        static bool EvaluateFlattery(string token)
        {
            return DynamicTopicTracker.EvaluateTopic<TopicTrackerNPCInteractions>(token);
        }

        /// <summary>
        /// Flattery and Attacked both pass only the following parameter to the same interaction
        /// tracker, so that tracker gets the same input for either query.
        /// </summary>
        static bool EvaluateAttacked(string token)
        {
            return DynamicTopicTracker.EvaluateTopic<TopicTrackerNPCInteractions>(token);
        }

        /// <summary>
        /// Each need token goes, unchanged, to its own tracker. An unknown need logs an error and
        /// rejects the line, whereas IsTokenValid accepts unknown queries.
        /// </summary>
        static bool EvaluatePlayerNeed(string token)
        {
            if (token.Equals("NourishmentLow", StringComparison.OrdinalIgnoreCase))
            {
                return DynamicTopicTracker.EvaluateTopic<TopicTrackerPlayerNourishment>(token);   
            }

            if (token.Equals("WellbeingLow", StringComparison.OrdinalIgnoreCase))
            {
                return DynamicTopicTracker.EvaluateTopic<TopicTrackerPlayerWellbeing>(token);   
            }

            if (token.Equals("HealthLow", StringComparison.OrdinalIgnoreCase))
            {
                return DynamicTopicTracker.EvaluateTopic<TopicTrackerPlayerHealth>(token);   
            }

            if (token.Equals("SleepLow", StringComparison.OrdinalIgnoreCase))
            {
                return DynamicTopicTracker.EvaluateTopic<TopicTrackerPlayerStamina>(token);   
            }
            
            DLogger.Error($"Tried to evaluate an unknown PlayerNeed {token}");
            return false;
        }

        static bool EvaluateWeapon(string token)
        {
            // The prefix lets the shared equipment tracker tell slots apart: a token Sword becomes
            // Weapon:Sword, and garb uses Armor: in the same way.
            return DynamicTopicTracker.EvaluateTopic<TopicTrackerEquipment>($"Weapon:{token}");   
        }

        static bool EvaluateGarb(string token)
        {
            return DynamicTopicTracker.EvaluateTopic<TopicTrackerEquipment>($"Armor:{token}");   
        }

        static bool EvaluateRenown(string token)
        {
            return DynamicTopicTracker.EvaluateTopic<TopicTrackerPlayerRenown>(token);
        }

        static bool EvaluateWealth(string token)
        {
            return DynamicTopicTracker.EvaluateTopic<TopicTrackerPlayerWealth>(token);
        }

        static bool EvaluateEsteem(string token)
        {
            return DynamicTopicTracker.EvaluateTopic<TopicTrackerPlayerEsteem>(token);
        }

        /// <summary>
        /// Each big-deed token goes to its own tracker. "Attacked" passes here unconditionally, and
        /// any other token logs an error and rejects the line.
        /// </summary>
        static bool EvaluateDeeds(string token)
        {
            if (token.Equals("TravelBig", StringComparison.OrdinalIgnoreCase))
            {
                return DynamicTopicTracker.EvaluateTopic<TopicTrackerJourney>(token);   
            }

            if (token.Equals("FightBig", StringComparison.OrdinalIgnoreCase))
            {
                return DynamicTopicTracker.EvaluateTopic<TopicTrackerEnemyKills>(token);   
            }

            if (token.Equals("ExploreBig", StringComparison.OrdinalIgnoreCase))
            {
                return DynamicTopicTracker.EvaluateTopic<TopicTrackerExploration>(token);   
            }

            if (token.Equals("HarvestBig", StringComparison.OrdinalIgnoreCase))
            {
                return DynamicTopicTracker.EvaluateTopic<TopicTrackerResourceHarvest>(token);   
            }

            if (token.Equals("Attacked", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // Unknown PlayerDeed
            DLogger.Error($"Tried to evaluate an unknown PlayerDeed {token}");
            return false;
        }

        static bool EvaluateTimeSinceLastVisit(string token)
        {
            return DynamicTopicTracker.EvaluateTopic<TopicTrackerGreetings>(token);
        }

        static bool EvaluatePurchaseSize(string token)
        {
            return DynamicTopicTracker.EvaluateTopic<TopicTrackerRecentPurchases>(token);
        }

        static bool EvaluateRival(string token)
        {
            var npc = Game.Instance.CurrentNPC;
            // A non-rival NPC fails every Rival token, GenericRival included.
            if (!Legacy.RivalLegacyManager.IsCharacterRival(npc.characterId))
            {
                return false;
            }

            if (token.Equals("GenericRival", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            
            // They are a rival, assume they are defined if this isn't null
            var myLegacyScore = Legacy.LegacyManager.GetPlayerLegacyPayload().legacyScore;
            var allRivals = Legacy.RivalLegacyManager.GetAllRivalLegacies();
            // The rival record is found by character id. If none is found despite the rival check
            // above, the line is rejected.
            var myRival = allRivals.FirstOrDefault(x => x.characterId == npc.characterId);
            if (myRival == null)
            {
                return false;
            }

            var rivalPayload = myRival.GetLegacyPayload();
            
            // Scores are compared strictly. With the player at 40 and the rival at 55, only
            // StrongerRival passes; at 70, only WeakerRival passes; at equal scores, neither does.
            if (token.Equals("StrongerRival", StringComparison.OrdinalIgnoreCase) &&
                myLegacyScore < rivalPayload.legacyScore)
            {
                return true;
            }

            if (token.Equals("WeakerRival", StringComparison.OrdinalIgnoreCase) &&
                myLegacyScore > rivalPayload.legacyScore)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Runs through OnCloseSession once LoadData has subscribed it.
        /// </summary>
        static void Dispose()
        {
            DynamicTopicTracker.Dispose();
        }
    }
}
