/*
 * Event arguments that carry a door's new DoorStates value.
 */
using System;

namespace Archmage
{
    public class DoorStatedChanged : EventArgs
    {
        public DoorStates newDoorState;

        public DoorStatedChanged() { }
    }
}
