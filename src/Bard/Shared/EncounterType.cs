/*
 * Explicit values 10 and 20 leave 0 without a name, so default(EncounterType) prints as 0.
 */
namespace Archmage.Bard.Shared {
    public enum EncounterType {
        Travel = 10,
        Unique = 20,
    }
}
