/*
 * Inherits every event as an empty body and adds nothing, so an instance ignores all events.
 */
namespace Archmage
{
public class DunGenDebugRoomObserver : DunGenDebugObserver
{
}
}
