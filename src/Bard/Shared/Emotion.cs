/*
 * Four emotions stored in a byte, numbered 0 to 3, with Neutral as the default.
 */
namespace Archmage.Bard.Shared {
    public enum Emotion : byte {
        Neutral, Happy, Sad, Disgust,
    }
}
