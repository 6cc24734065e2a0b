/*
 * Kinds of inn room; Undefined is the default zero value.
 */
namespace Archmage
{
    public enum InnRoomType
    {
        Undefined,
        Single,
        Suite,
        CommonRoom,
    }
}
