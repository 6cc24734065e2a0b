/*
 * Decorates a room's ceiling by running four steps in order, first crossbeams and then
 * chandeliers. Both are copied from the first library entry under a tag in the room race's library
 * and marked phantom before copies are made. Beams are skipped for arched ceilings or when a d100
 * roll exceeds the room type's chance. Placing edge beams turns off the room's moulding.
 */
using Defiance;
using System.Linq;
using UnityEngine;

namespace Archmage
{
    public class CeilingDecorator
    {
        DungeonRoomModel room;

        public CeilingDecorator(DungeonRoomModel room)
        {
            this.room = room;
        }
        public void Decorate(System.Random random)
        {
            AddCeilingBeams(random);
            HangChandeliers(random);
            HangFromBeams();
            HangFromCeiling();
        }
        void AddCeilingBeams(System.Random random)
        {
            var tag = "crossbeam";
            if (room.hasArchedCeiling) return;
            // The chance is a fraction scaled to 100, so chanceOfCeilingBeams 0.3 skips the beams
            // on any roll above 30.
            if (random.d100() > room.RoomType.chanceOfCeilingBeams * 100) return;
            // A race without a crossbeam entry logs error 535 as blocking and places no beams.
            if (!room.Race.library.ContainsKey(tag))
            {
                DLogger.Error(535, "The race "+room.Race.name+" doesn't have any instances in its library with the tag \""+tag+"\". Every race needs at least one of these.", ErrorSeverity.BlockingAutomaticError, ProcessTag.Dungeon);
                return;
            }

            // The first library entry is copied once as a template, and every beam below is a
            // further copy of that template.
            var crossbeam = room.Race.library[tag].First().CreateNewInstanceFrom(random);
            crossbeam.isPhantom = true;
            var fullHorizontal = room.RoomType.verticalBeams;
            var fullVertical = room.RoomType.horizontalBeams;
            float midX = room.width / 2f;
            float midY = room.length / 2f;
            // Dividing by count + 1 spaces beams at equal interior intervals: length 12 with 2
            // beams gives 4, so beams sit at z 4 and 8.
            float horizontal = room.width / (fullHorizontal+1);
            float vertical = room.length / (fullVertical+1);

            // The beams in the first and edge batches are lowered by 0.05 from the ceiling height.
            var cornerFudge = 0.05f;
            for (var v = 1; v <= fullVertical; v++)
            {
                crossbeam.CreateNewInstanceFrom(random).PlaceExactlyAt(random, room, midX, room.height-cornerFudge, v * vertical, true);
            }
            // The template's y rotation is set to 90 before the second batch of copies and back to
            // 0 before the first pair of edge beams.
            crossbeam.worldTransform.rotation.y = 90;
            for (var h = 1; h <= fullHorizontal; h++)
            {
                crossbeam.CreateNewInstanceFrom(random).PlaceExactlyAt(random, room, h * horizontal, room.height, midY, true);
            }

            // Edge beams go at z 0 and at the full room length, and room moulding is then switched
            // off.
            if (fullVertical > 0)
            {
                crossbeam.worldTransform.rotation.y = 0;
                crossbeam.CreateNewInstanceFrom(random).PlaceExactlyAt(random, room, midX, room.height - cornerFudge, 0, true);
                crossbeam.CreateNewInstanceFrom(random).PlaceExactlyAt(random, room, midX, room.height - cornerFudge, room.length, true);
                room.hasMoulding = false;
            }
            if (fullHorizontal > 0)
            {
                crossbeam.worldTransform.rotation.y = 90;
                crossbeam.CreateNewInstanceFrom(random).PlaceExactlyAt(random, room, 0, room.height, midY, true);
                crossbeam.CreateNewInstanceFrom(random).PlaceExactlyAt(random, room, room.width, room.height, midY, true);
                room.hasMoulding = false;
            }
        }
        void HangChandeliers(System.Random random)
        {
            var tag = "regular chandelier";
            if (!room.Race.library.ContainsKey(tag))
            {
                DLogger.Error(536, "The race "+room.Race.name+" doesn't have any instances in its library with the tag \""+tag+"\". Every race needs at least one of these.",ProcessTag.Dungeon);
                return;
            }
            // Here the tag is checked before the roll, the reverse of the order used for beams.
            if (random.d100() > room.RoomType.chanceOfChandeliers * 100) return;
            var chandelier = room.Race.library[tag].First().CreateNewInstanceFrom(random);
            chandelier.isPhantom = true;
            var fullAngle = 4;
            // Rooms lower than 4 units get no chandeliers.
            if (room.height < fullAngle) return; 
            var drop = random.RandomRangeWeighted(fullAngle, (int)room.height);
            foreach (var point in room.FindRoomFoci())
            {
                // Each room focus is shifted by half the width and half the length. Its height
                // becomes point.y - height/2 + drop, so with height 8, point.y 0 and drop 6 it
                // hangs at 2.
                chandelier.CreateNewInstanceFrom(random).PlaceExactlyAt(random, room, point.x + room.width / 2, (point.y - room.height / 2) + drop, point.z + room.length / 2, false);
            }
        }
        void HangFromBeams()
        {

        }
        void HangFromCeiling()
        {

        }
    }
}
