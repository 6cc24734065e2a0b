/*
 * Picks one floor, ceiling and wall material name for each dungeon room type and keeps the choices
 * for a save. GeneratePalettes fills palettes with fixed lists of material names and, through
 * AddPalette, links each list set to its room types. RefinePalette clears both dictionaries,
 * regenerates the palettes and draws one material per surface for each room type into options. The
 * Get methods read options and fall back to fixed stone names for types without an entry.
 * CreateDataRow saves options directly and palettes as lists of RoomPalette row ids; on load,
 * DataRow.Extract restores options and FillReference rebuilds palettes from those ids.
 */
using System;
using System.Collections.Generic;
using static Defiance.utility;

namespace Archmage
{
    public class MaterialPalette : Defiance.SaveSystem.ISaveable
    {
        // Saved variables

        public Dictionary<RoomTypeDungeon, MaterialOptions> options = new Dictionary<RoomTypeDungeon, MaterialOptions>();
        /// <summary>
        /// Maps a room type to the palettes allowed for it; a type passed to several AddPalette
        /// calls holds several entries.
        /// </summary>
        public Dictionary<RoomTypeDungeon, List<RoomPalette>> palettes = new Dictionary<RoomTypeDungeon, List<RoomPalette>>();

        [System.Serializable]
        public struct MaterialOptions
        {
            public string floorMaterial;
            public string ceilingMaterial;
            public string wallMaterial;
        }

        /// <summary>
        /// Needs no earlier call: it resets both dictionaries itself, so calling it again redraws
        /// every choice instead of adding to the old palettes.
        /// </summary>
        public void RefinePalette(System.Random random)
        {
            options = new Dictionary<RoomTypeDungeon, MaterialOptions>();
            palettes = new Dictionary<RoomTypeDungeon, List<RoomPalette>>();

            GeneratePalettes();
            foreach (RoomTypeDungeon type in palettes.Keys)
            {
                MaterialOptions m;
                // Each surface picks its own palette before picking its material, so a room type
                // with more than one palette could take its floor, ceiling and wall from different
                // palettes.
                m.ceilingMaterial = ChooseOne(random, ChooseOne(random, palettes[type]).ceilingMaterials);
                m.floorMaterial = ChooseOne(random, ChooseOne(random, palettes[type]).floorMaterials);
                m.wallMaterial = ChooseOne(random, ChooseOne(random, palettes[type]).wallMaterials);
                // options.Add throws on a repeated key, which cannot happen here because options
                // was just cleared and the keys come from a dictionary.
                options.Add(type, m);
            }
        }

        public string GetCeilingMaterial( RoomTypeDungeon type )
        {
            // Room types with no palette, and any type before RefinePalette runs or after a load
            // with no entry, get the fallback name below.
            if (options.ContainsKey(type))
            {
                return options[type].ceilingMaterial;
            }
            else
            {
                return "StoneSquare1";
            }
        }

        public string GetWallMaterial( RoomTypeDungeon type )
        {
            if (options.ContainsKey(type))
            {
                return options[type].wallMaterial;
            }
            else
            {
                return "StonePattern1";
            }
        }

        public string GetFloorMaterial( RoomTypeDungeon type ) 
        {
            if (options.ContainsKey(type))
            {
                return options[type].floorMaterial;
            }
            else 
            {
                return "StoneSquare1";
            }
        }

        // Global allowable materials
        public void GeneratePalettes()
        {
            // Regal
            RoomPalette regalPalette = new RoomPalette("regal",
                new List<string> {
                // Floors
                "StonePattern1", "StonePattern2"
            },
                new List<string> {
                // Ceilings
                "WoodPlank1", "WoodPlank2", "WoodPlank3"
            },
                new List<string>
            {
                // Walls
                "WoodPlank1", "WoodPlank2"
            });
            // ThroneRoom and Treasure share this one palette object, so changing its lists affects
            // both.
            this.AddPalette(regalPalette, RoomTypeDungeon.ThroneRoom, RoomTypeDungeon.Treasure);

            // Wooden
            RoomPalette woodenPalette = new RoomPalette("wooden",
                new List<string> {
                // Floors
                "WoodPlank2", "WoodPlank3", "WoodPlank4", "WoodPlank5", "WoodTile"
            },
                new List<string> {
                // Ceilings
                "WoodPlank2", "WoodPlank3", "WoodPlank4", "WoodPlank5"
            },
                new List<string>
            {
                // Walls
                "WoodPlankRaw", "WoodPlankRaw_COLOR", "WoodPlank2", "WoodPlank3"
            });
            this.AddPalette(woodenPalette, RoomTypeDungeon.GeneralStorage, RoomTypeDungeon.GenericWorkArea);

            // Ornate
            RoomPalette ornatePalette = new RoomPalette("ornate",
                new List<string> {
                // Floors
                "StoneTile9"
            },
                new List<string> {
                // Ceilings
                "StonePattern1"
            },
                new List<string>
            {
                // Walls
                "StonePattern1"
            });
            this.AddPalette(ornatePalette, RoomTypeDungeon.Library);

            // Crypt
            RoomPalette cryptPalette = new RoomPalette("crypt",
                new List<string> {
                // Floors
                "DirtBone"
            },
                new List<string> {
                // Ceilings
                "RockLayer"
            },
                new List<string>
            {
                // Walls
                "RockLayer"
            });
            this.AddPalette(cryptPalette, RoomTypeDungeon.Crypt);

            // Tomb
            RoomPalette tombPalette = new RoomPalette("tomb",
                new List<string> {
                // Floors
                "StonePattern1", "StonePattern2"
            },
                new List<string> {
                // Ceilings
                "Sandstone1"
            },
                new List<string>
            {
                // Walls
                "Sandstone1"
            });
            this.AddPalette(tombPalette, RoomTypeDungeon.Tomb);

            // Burial Chamber
            RoomPalette chamberPalette = new RoomPalette("burialChamber",
                new List<string> {
                // Floors
                "StonePattern1", "StonePattern2"
            },
                new List<string> {
                // Ceilings
                "Sandstone1"
            },
                new List<string>
            {
                // Walls
                "Sandstone1"
            });
            // Calling GeneratePalettes again without clearing palettes appends every palette a
            // second time, duplicating entries in each list.
            this.AddPalette(chamberPalette, RoomTypeDungeon.BurialChamber);
        }

        // Helper Functions

        private void AddPalette(RoomPalette palette, params RoomTypeDungeon[] rooms)
        {
            // A room type seen for the first time gets a new list; later palettes for that type
            // are appended to it, duplicates included.
            foreach (var room in rooms)
            {
                if (this.palettes.ContainsKey(room))
                {
                    this.palettes[room].Add(palette);
                }
                else
                {
                    // first time seeing this room type
                    this.palettes.Add(room, new List<RoomPalette> { palette });
                }
            }
        }

        // Data Saving

        public class DataRow : Defiance.SaveSystem.BaseDataRow
        {
            /// <summary>
            /// Options are stored as plain values; palettes are stored as RoomPalette row ids and
            /// resolved in FillReference.
            /// </summary>
            public Dictionary<RoomTypeDungeon, MaterialOptions> options = new Dictionary<RoomTypeDungeon, MaterialOptions>();
            public Dictionary<RoomTypeDungeon, List<ulong>> palettes = new Dictionary<RoomTypeDungeon, List<ulong>>();

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            /// <summary>
            /// Extract restores only options; palettes stays empty until FillReference runs with
            /// this row.
            /// </summary>
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var material = new MaterialPalette();
                material.options = this.options;

                return material;
            }
        }
        public virtual ulong CreateDataRow()
        {
            // A palette object already saved in this pass returns its existing id.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                // object already saved, return reference
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this); // saves the row into the visited objects list

            foreach(var kvp in this.palettes)
            {
                List<ulong> paletteIDs = new List<ulong>();
                foreach(var p in kvp.Value)
                {
                    // Each RoomPalette saves through its own CreateDataRow, which returns the
                    // existing id for an already saved palette, so a palette shared by two room
                    // types is written once and referenced twice.
                    paletteIDs.Add(p.CreateDataRow());
                }
                row.palettes.Add(kvp.Key, paletteIDs);
            }

            // The row takes this same dictionary instance, not a copy.
            row.options = options;

            // return reference to object
            return row.id;
        }

        public virtual void FillReference(Defiance.SaveSystem.BaseDataRow row)
        {
            // The row is cast with as, so any row other than this DataRow gives null and the loop
            // throws.
            foreach(var kvp in (row as DataRow).palettes)
            {
                List<RoomPalette> paletteList = new List<RoomPalette>();
                foreach(var v in kvp.Value)
                {
                    // An id that resolves to something other than a RoomPalette adds null, because
                    // of the as cast.
                    paletteList.Add(GameSaveSystem.GetById(v) as RoomPalette);
                }
                // Uses Add, so palettes must not already hold the key; on an object built by
                // Extract it starts empty.
                this.palettes.Add(kvp.Key, paletteList);
            }
        }
    }
}
