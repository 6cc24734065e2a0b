/*
 * Writes an HTML snapshot of a dungeon's room layout for debugging. DumpDungeonStructure turns
 * each level's room cards into a full grid of draw nodes, keyed by level and then row. It
 * serialises that grid to indented JSON with Newtonsoft, injects it into an HTML template from
 * Resources, and writes the result under the persistent data path. The private nested classes only
 * define the serialised shape, so their field names become the JSON property names.
 */
using System;
using QFSW.QC.Actions;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Defiance;
using UnityEngine;
using Application = UnityEngine.Application;
using Newtonsoft.Json;
using Debug = UnityEngine.Debug;

namespace Archmage
{
    public class DungeonDebug
    {
		public static void DumpDungeonStructure(Dungeon dungeon)
        {
            // Without the template nothing is written: an error is logged and the method returns.
            var html = Resources.Load<TextAsset>("Data/DungeonStructureDebugTemplate");
            if (html == null)
            {
                DLogger.Error(829, $"Could not find HTML template to render dungeon structure debug info for dungeon {dungeon.name}.", ErrorSeverity.Change, ProcessTag.Dangerous);
                return;
            }

            var draw = new DungeonStructureDraw
            {
                name = dungeon.name,
                dungeonLevels = new Dictionary<int, Dictionary<int, List<DungeonStructureDrawNode>>>()
            };
            for (int level = 0; level < dungeon.dungeonLevels.Count; level++)
            {
                var dl = dungeon.dungeonLevels[level];
                var dungeonLevelsDictionary = new Dictionary<int, List<DungeonStructureDrawNode>>();
                
                // Sort rooms
                var ordered = dl.cards.ToList();
                // Row-major order (y, then x) matches the order in which the grid loop below
                // visits cells, so a single cursor can walk the list.
                ordered.Sort((a, b) => a.y == b.y
                    ? a.x - b.x
                    : a.y - b.y
                );

                var xValues = ordered.Select(x => x.x);
                var yValues = ordered.Select(x => x.y);
                // Min and Max throw on a level with no cards, because LINQ has no bound for an
                // empty int sequence.
                var xMin = xValues.Min();
                var xMax = xValues.Max();
                var yMin = yValues.Min();
                var yMax = yValues.Max();
                
                // Draw it, going row by row
                var i = 0;
                // Example: cards at (0,0), (2,0) and (1,1) give x 0–2 and y 0–1. Row 0 fills x0
                // and x2, with x1 blank; row 1 fills only x1. Once the cursor passes the last
                // card, current is null and every remaining cell is blank.
                for (int y = yMin; y <= yMax; y++)
                {
                    var list = new List<DungeonStructureDrawNode>();

                    for (int x = xMin; x <= xMax; x++)
                    {
                        var current = i < ordered.Count ? ordered[i] : null;
                        var filled = current != null && current.x == x && current?.y == y;
                        DungeonStructureDrawNode drawNode = new DungeonStructureDrawNode
                        {
                            x = x,
                            y = y,
                            blank = !filled,
                        };

                        if (filled)
                        {
                            drawNode.name = current.name;
                            drawNode.start = current.roomType == RoomTypeDungeon.Entrance;
                            drawNode.criticalPath = current.onCriticalPath;
                            drawNode.end = current.roomType == RoomTypeDungeon.Exit;
                            drawNode.holdsKey = current.holdsKey;
                            drawNode.holdsLever = current.holdsLever;
                            drawNode.holdsLeverFake = current.holdsLeverFake;
                            
                            
                            // One entry per door, keyed by the wall it faces. Two doors on the
                            // same wall would make the Dictionary constructor throw on the
                            // duplicate key.
                            drawNode.doors = new Dictionary<WallFacing, DungeonStructureDrawDoor>(current.dungeonRoomModel.roomFeatures.OfType<Door>()
                                .Select(d => new KeyValuePair<WallFacing, DungeonStructureDrawDoor>(d.facing, new DungeonStructureDrawDoor
                                {
                                    locked = d.doorSharedData.GetDoorState() == DoorStates.Locked,
                                    sealedd = d.doorSharedData.GetDoorState() == DoorStates.Sealed,
                                    stuck = d.doorSharedData.GetDoorState() == DoorStates.Stuck,
                                })));
                        }
                            
                        list.Add(drawNode);
                        if (filled)
                        {
                            i++;
                        }
                    }
                    
                    dungeonLevelsDictionary.Add(y, list);
                }

                draw.dungeonLevels.Add(level, dungeonLevelsDictionary);
            }
            
            // Injection
            StringBuilder sb = new StringBuilder();
            var sw = new StringWriter(sb);
            using (var writer = new JsonTextWriter(sw)
            {
                Formatting = Formatting.Indented,
                IndentChar = ' ',
                Indentation = 2,
            })
            {
                var serializer = new JsonSerializer
                {
                    Formatting = Formatting.Indented,
                };
                serializer.Serialize(writer, draw, draw.GetType());
            }
            var json = sb.ToString();

            // Swaps the JSON in for the literal placeholder. If the template lacks that exact
            // text, the output is the unchanged template.
            var output = html.text.Replace("window.DUNGEON = {};", "window.DUNGEON = " + json + ";");

            // Output
            var writeDir = Application.persistentDataPath + "/DungeonDebug/";
            // World name, seed, the dungeon name without spaces and Unix seconds keep each dump's
            // file name distinct, down to the second.
            var fileName = $"DungeonStructureDump_{Game.Instance.world.name}_Seed{Game.Instance.world.seed}_{dungeon.name.Replace(" ", "")}_Timestamp{DateTimeOffset.UtcNow.ToUnixTimeSeconds()}.html";
            // Creates the folder on first use and does nothing when it already exists.
            Directory.CreateDirectory(writeDir);
            var path = writeDir + fileName;
            using (FileStream fs = File.Create(path))
            using (var append = new StreamWriter(fs, Encoding.UTF8))
            {
                append.Write(output);
                // Records whether the dump was taken on a first or a repeat entry.
                var txt = dungeon.alreadyEntered ? "already visited" : "first time";
                DLogger.Log($"Finished writing HTML debug output for the structure of Dungeon {dungeon.name} ({txt}) to {path}. JSON included below:\n\n{json}\n\n");
            }
        }

        /// <summary>
        /// Door flags for one wall; each is set by comparing GetDoorState against a single state.
        /// </summary>
        private class DungeonStructureDrawDoor
        {
            public bool locked;
            public bool sealedd;
            public bool stuck;
        }
        
        /// <summary>
        /// One grid cell. Blank cells set only x, y and blank, leaving name and doors null and the
        /// other flags false.
        /// </summary>
        private class DungeonStructureDrawNode
        {
            public int x;
            public int y;
            public string name;
            public bool blank;
            public bool start;
            public bool end;
            public bool criticalPath;
            public bool holdsKey;
            public bool holdsLever;
            public bool holdsLeverFake;
            
            public Dictionary<WallFacing, DungeonStructureDrawDoor> doors;
        }
        
        private class DungeonStructureDraw
        {
            public string name;
            /// <summary>
            /// Maps level index to row y, and each row to its cells from xMin to xMax.
            /// </summary>
            public Dictionary<int, Dictionary<int, List<DungeonStructureDrawNode>>> dungeonLevels;
        }
    }
}
