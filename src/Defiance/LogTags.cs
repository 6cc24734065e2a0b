using System;

namespace Defiance
{
    // Further tag sets that DLogger accepts beside ProcessTag (see LogTag).
    public enum Tags { Art, Display, General, Loading, Music, QuestSources, Research, Save, Screen, TMPro }

    public enum DTags { Quest }

    public enum ProcessTags { Inventory, SaveSystem, UI }

    public enum Locations { WorldGenLairPlacementDetails, WorldGenThemeDetails, WorldGeneration }

    public enum Dlg { Artisan }

    public enum _P { UI }

    [Flags]
    public enum sideEffect { debugLog = 1, gameMessage = 2 }

    // Error codes passed to DLogger.Error in place of a number; numbered above the literal codes in use (up to 951).
    public enum ErrorCode { RandomQuestLoadError = 1001, UnsupportedFunction, CyclicalDependency, PromptNotFound, ValidationFailure }

    public enum TweakersWeaknesses { INSUFFICIENT_QUEST_DATA = 1101, PHASE_CANNOT_BE_NULL, QUEST_KILL_TRACKER_REFACTOR_TOO_COMPLEX }

    public enum ArchmageError { Unity_GameObjectNotFound = 1201 }

    /// <summary>
    /// The tags of one DLogger line, made from a value of any tag enum above or of ProcessTag, or from a ProcessTag[].
    /// </summary>
    public readonly struct LogTag
    {
        public readonly string names;

        private LogTag(string names)
        {
            this.names = names;
        }

        public static implicit operator LogTag(ProcessTag tag) => new LogTag(tag.ToString());
        public static implicit operator LogTag(ProcessTag[] tags) => new LogTag(string.Join(",", tags));
        public static implicit operator LogTag(Tags tag) => new LogTag(tag.ToString());
        public static implicit operator LogTag(DTags tag) => new LogTag(tag.ToString());
        public static implicit operator LogTag(ProcessTags tag) => new LogTag(tag.ToString());
        public static implicit operator LogTag(Locations tag) => new LogTag(tag.ToString());
        public static implicit operator LogTag(Dlg tag) => new LogTag(tag.ToString());
        public static implicit operator LogTag(_P tag) => new LogTag(tag.ToString());
        public static implicit operator LogTag(sideEffect tag) => new LogTag(tag.ToString());

        public override string ToString() => names;
    }
}
