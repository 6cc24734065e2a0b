/*
 * Environment kinds, with Any first so it is 0 and the default.
 */
namespace Archmage.Bard.Shared {
    public enum BaseEnvironmentType {
        Any,
        Desert,
        Tundra,
        Plains,
        Grasslands,
        Bog,
        BodyOfWater,
        Lava,
    }
}
