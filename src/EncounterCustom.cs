/*
 * Runs a data-driven encounter made of numbered stages. Each stage has text, an image, entry
 * effects and menu items, and the ImportFromJSON overloads build all of it from JSON. Setup shows
 * stage 0, and later SwitchStage and Refresh both go through DisplayStage. DisplayStage resolves
 * text against the quest's context, runs the stage's entry effects and rebuilds the menu. Menu
 * items imported with a next stage get an EncounterEffectMoveToStage effect. The quest field is
 * read throughout display, so it has to be assigned before Setup.
 */
using System.Collections.Generic;
using Archmage.Bard.Shared;
using Defiance;
using System.Linq;

namespace Archmage
{
    public class EncounterCustom : Encounter
    {
        public List<EncounterStage> stages = new List<EncounterStage>();
        public Quest quest;
        /// <summary>
        /// When true, DisplayStage emits menu items through its Take loop rather than plainly in
        /// list order.
        /// </summary>
        public bool isRandomized = true;
        /// <summary>
        /// Stage indices exempt from isRandomized; for these, items are always listed in order.
        /// </summary>
        public List<int> stagesToNotRandomize = new List<int>();
        /// <summary>
        /// Index of the stage last displayed; only Setup and SwitchStage set it, so Refresh replays
        /// this stage.
        /// </summary>
        public int currentStage { get; private set; }
        public string defaultImage;
        /// <summary>
        /// Stays -1 unless set from JSON by ImportFromJSON.
        /// </summary>
        public int id = -1;
        public List<string> tags = new List<string>();

        public override bool Setup()
        {
            currentStage = 0;

            if (titleText.IsEmpty())
                titleText = "Generic Title";

            // An encounter with no stages fails Setup and shows nothing; otherwise stage 0 is
            // always the entry stage.
            if (stages != null && stages.Any())
            {
                DisplayStage(0);
                return true;
            }
            DLogger.Error("No stages have been set for this encounter.", ProcessTag.EncounterSystem);
            return false;
        }

        public void SwitchStage(int stage)
        {
            // Indices at or past the count are logged and ignored, leaving currentStage and the
            // display unchanged; e.g. with 3 stages, SwitchStage(3) logs that there are only 3
            // stages.
            if (stages == null || stage >= stages.Count)
            {
                DLogger.Error($"Tried to switch to encounter stage {stage} but there are only {stages?.Count} stages", ProcessTag.EncounterSystem);
                return;
            }

            currentStage = stage;

            DisplayStage(stage);
        }

        /// <summary>
        /// resets the page, clearing out any dynamic data
        /// </summary>
        public void Refresh()
        {
            // Because this goes through DisplayStage, the current stage's entry effects run again,
            // not only the text and menu.
            SwitchStage(currentStage);
        }

        private void DisplayStage(int stage)
        {
            // E.g. isRandomized true with stagesToNotRandomize holding 2: stage 2 lists its items
            // in order, and every other stage uses the Take loop.
            bool shouldRandomize = isRandomized && !stagesToNotRandomize.Contains(stage);

            // The stage image wins and defaultImage is the fallback; if neither has content, the
            // image is left as it was.
            if(stages[stage].image.IsContent())
                SetImage(stages[stage].image);
            else if (defaultImage.IsContent())
                SetImage(defaultImage);

            // Empty stage text skips UpdateText, so the previous stage's text stays on screen.
            if (stages[stage].text.IsContent())
            {
                string stageText = stages[stage].text;

                stageText = TextGen.Instance.Replace(stageText, "", quest.GetContext());

                UpdateText(stageText);
            }

            // Entry effects run after the text is shown and before the menu is rebuilt, so the
            // items' IsActive checks see their results.
            stages[stage].OnStageStart(quest);

            EncounterMenu.Clear();
            if (shouldRandomize)
            {
                // ToList copies the items, so Take consumes the copy and the stage's own menuItems
                // list survives for later refreshes; the loop runs exactly once per item.
                var items = stages[stage].menuItems.ToList();

                for (int i = items.Count - 1; i >= 0; i--)
                {
                    QuestMenuItem item = items.Take();
                    GenerateMenuItem(item);
                }
            }
            else
            {
                foreach (QuestMenuItem item in stages[stage].menuItems)
                {
                    GenerateMenuItem(item);
                }
            }

            // A stage counts as a combat stage if any entry effect is one of these custom spawn
            // types or any QuestEffectSpawnCombat.
            bool isCombatStage = stages[stage].stageEnterQuestEffects.OfType<QuestEffectCustom>().Any(x => x.type.IsOneOf(QuestEffectTypeCustom.SpawnConclaveAmbushCombat,
                QuestEffectTypeCustom.SpawnGoblinCombat,
                QuestEffectTypeCustom.SpawnLandredBossCombat,
                QuestEffectTypeCustom.SpawnGuardFight,
                QuestEffectTypeCustom.SpawnRenegadeAmbushCombat,
                QuestEffectTypeCustom.SpawnSitansaBossCombat,
                QuestEffectTypeCustom.SpawnTamifaBossCombat));
            isCombatStage |= stages[stage].stageEnterQuestEffects.OfType<QuestEffectSpawnCombat>().Any();

            // With no menu items, a combat stage ends the encounter and switches the scene to
            // battle, and a non-combat stage offers a single Continue that ends it, so the player
            // always has a way out.
            if (stages[stage].menuItems.None() && isCombatStage)
            {
                EndEncounter(null);
                Game.Instance.sceneSetup = SceneSetup.InsideBattle;
            }
            else if (stages[stage].menuItems.None())
                EncounterMenu.MenuAdd("Continue", EndEncounter);
        }

        private void GenerateMenuItem(QuestMenuItem item)
        {
            string result = item.name;

            // Item names get the same context replacement as stage text; the item's Select and
            // IsActive both receive this encounter's quest.
            result = TextGen.Instance.Replace(result, "", quest.GetContext());

            EncounterMenu.MenuAdd(result, item.GetTooltip(), (x) => item.Select(x, quest), item.IsActive(quest));
        }

        public override string GetDebugInformation()
        {
            return $"EncounterCustom: {titleText}";
        }

        /// <summary>
        /// Stages are built through the stage overload, which in turn builds menu items through the
        /// menu item overload; quest is not set here.
        /// </summary>
        public static EncounterCustom ImportFromJSON(EncounterJSON json)
        {
            return new EncounterCustom
            {
                titleText = json.title,
                text = json.text,
                id = json.id,
                isParchmentClean = json.isParchmentClean,
                blackBackground = json.isBackgroundDark,
                shouldFinishOnClose = json.shouldFinishOnClose,
                defaultImage = json.defaultImage,
                tags = json.tags,
                stages = json.stages.Select(x => ImportFromJSON(x)).ToList()
            };
        }

        public static EncounterStage ImportFromJSON(EncounterStageJSON json)
        {
            return new EncounterStage
            {
                title = json.name,
                text = json.text,
                image = json.image,
                stageEnterQuestEffects = json.stageEnterQuestEffects.Select(x => QuestSystem.ImportEffectFromJSON(x)).ToList(),
                stageExitQuestEffects = json.stageExitQuestEffects.Select(x => QuestSystem.ImportEffectFromJSON(x)).ToList(),
                menuItems = json.menuItems.Select(x => ImportFromJSON(x)).ToList()
            };
        }

        public static QuestMenuItem ImportFromJSON(EncounterMenuItemJSON json)
        {
            var result = new QuestMenuItem
            {
                name = json.text,
                tooltip = json.tooltip,
                tooltipFailure = json.tooltipFailure,
                isRepeatable = json.isRepeatable,
                prereqs = json.prerequisites.Select(x => QuestSystem.ImportConditionFromJSON(x)).ToList(),
                effectsSuccess = json.effectsSuccess.Select(x => QuestSystem.ImportEffectFromJSON(x)).ToList(),
                effectsFailure = json.effectsFailure.Select(x => QuestSystem.ImportEffectFromJSON(x)).ToList(),
            };

            // A spell check becomes an extra ConditionHasSpell prerequisite, appended after the
            // imported ones.
            if (json.doSpellCheck)
            {
                result.prereqs.Add(new ConditionHasSpell(json.spellName));
            }

            // -1 means no stage move; e.g. nextStageSuccess 2 appends a move to stage 2 after the
            // imported success effects.
            if (json.nextStageSuccess != -1)
                result.effectsSuccess.Add(new EncounterEffectMoveToStage(json.nextStageSuccess));

            if (json.skillCheck != null)
            {
                result.skillCheck = QuestSystem.ImportSkillCheckFromJSON(json.skillCheck);
                // A failure stage move is only added when a skill check exists, so
                // nextStageFailure is ignored without one.
                if (json.nextStageFailure != -1)
                    result.effectsFailure.Add(new EncounterEffectMoveToStage(json.nextStageFailure));
            }

            return result;
        }
    }

    /// <summary>
    /// One step of an EncounterCustom; OnStageStart runs each entry effect in list order against
    /// the given quest.
    /// </summary>
    public class EncounterStage
    {
        public string title;
        public string image;
        public string text;
        public List<QuestMenuItem> menuItems = new List<QuestMenuItem>();
        public List<QuestEffect> stageEnterQuestEffects = new List<QuestEffect>();
        public List<QuestEffect> stageExitQuestEffects = new List<QuestEffect>();

        public void OnStageStart(Quest quest)
        {
            foreach (var effect in stageEnterQuestEffects)
                effect.Execute(quest);
        }
    }
}
