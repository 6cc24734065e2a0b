/*
 * Two location kinds: Town = 0, which is the default, and HexLocation = 1.
 */
namespace Archmage.Bard.Shared {
    public enum LocationVariableType {
        Town,
        HexLocation,
    }
}
