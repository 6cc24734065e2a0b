using System.Linq;

namespace Archmage.Bard.Shared {
    /// <summary>
    /// Explicit and implicit values are mixed here. An implicit member takes the previous member's
    /// value plus one: JobExp is 8 after ImpactSoul (7), Notification 11 after MoveToPhase (10),
    /// and TriggerDialogue 21 after Stamina (20). Reordering members or changing an explicit value
    /// can make two members share a number.
    /// </summary>
    public enum QuestEffectType {
        /// <summary>
        /// When active quests reach the SetToComplete phase, subsequent ones are set into SetToPrepare
        /// </summary>
        AcceptQuest,
        /// <summary>
        /// Leads to different quest phases based on a condition.
        /// </summary>
        Branching,
        /// <summary>
        /// Sets the quest to complete and passes along all success effects on the phase.
        /// </summary>
        CompleteQuest,
        /// <summary>
        /// Does script-specified things -- mostly callbacks on quest events; You're defining these in code
        /// </summary>
        Custom,
        /// <summary>
        /// Takes 4, directly after Custom (3).
        /// </summary>
        DLogger,
        /// <summary>
        /// Spawn a combat from a combat id
        /// </summary>
        Encounter,
        /// <summary>
        /// Ends the quest with a failure. (Quest is removed from the active list.)
        /// </summary>
        FailQuest,
        GainItem = 25,
        GainXP = 26,
        ImpactSoul = 7,
        JobExp,
        LearnSpell = 23,
        LearnStat = 24,
        Log = 9,
        MagicXPBook = 36,
        ModifyScriptVariable = 29,
        MoveToPhase = 10,
        Notification,
        /// <summary>
        /// Takes 12, which follows Notification (11).
        /// </summary>
        ReceiveReward,
        /// <summary>
        /// Refreshes your map with the data.
        /// </summary>
        RefreshMenu,
        /// <summary>
        /// Takes 14, after RefreshMenu (13); RemovePlayerItem then sets 15 explicitly.
        /// </summary>
        Relationship,
        RemoveItems = 30,
        RemovePlayerItem = 15,
        /// <summary>
        /// Takes 16 and ScreenFade 17, which is just below SendLetter at 18.
        /// </summary>
        RemoveSource,
        ScreenFade,
        SelectTeacher = 33,
        SendLetter = 18,
        SetTowerLock = 35,
        SourcePriority = 19,
        SpawnCombat = 31,
        SpawnEncounter = 32,
        SpawnTower = 34,
        /// <summary>
        /// Change player stamina
        /// </summary>
        Stamina = 20,
        TriggerDialogue,
        FindNPC = 22,
        VariableInt = 28,
    }
}
