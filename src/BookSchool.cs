/*
 * Defines a book that teaches a magic school. When its details are filled, it picks one of five
 * schools, rolls an XP amount from the progression config entry matching its Epic or Legendary
 * rarity, sets a sale value and research bonus, and uses the school name as its image.
 * GenerateTitle and the two description methods read those fields for display. FinishBook scales
 * the rolled XP by a perk bonus from the Conclave the player stands in before granting it. The
 * nested DataRow carries the school and research bonus through save and load, on top of the base
 * book row.
 */
using System.Collections.Generic;
using Archmage.GameSaveSystems;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class BookSchool : Book
    {
        /// <summary>
        /// Which school receives the XP; it also selects the title keywords, the image name and the
        /// colour tags in the descriptions.
        /// </summary>
        public School school;
        /// <summary>
        /// Epic gives 3, Legendary 5 and any other rarity 1; set in FillBookDetailsInternal and
        /// kept through save and load.
        /// </summary>
        public int schoolResearchBonus;

        protected override Rarity RollRarity()
        {
            // Only Epic or Legendary can come back from here, weighted 7 to 3.
            return utility.ChooseWeightedCustom(new[]
            {
                Rarity.Epic, Rarity.Legendary,
            }, new[] {7, 3});
        }

        public override string GenerateTitle()
        {
            var prefixes = GetStandardTitlePrefixes();
            // Keywords are added only for the current school, so the school must already be set
            // when a title is generated; a school outside these five blocks leaves the list empty.
            var keywords = new List<string>();
            #region Fire
            if (school == School.Fire)
            {
                keywords.Add("Fire");
                keywords.Add("Flame");
                keywords.Add("Heat");
                keywords.Add("Scorching");
                keywords.Add("Fire");
                keywords.Add("Blaze");
                keywords.Add("Inferno");
                keywords.Add("Ignition");
                keywords.Add("Combustion");
                keywords.Add("Flames");
            }
            #endregion


            #region Ice
            if (school == School.Ice)
            {
                keywords.Add("Ice");
                keywords.Add("Freezing");
                keywords.Add("Liquid");
                keywords.Add("Oceans");
                keywords.Add("Lakes");
                keywords.Add("Water");
                keywords.Add("Frost");
                keywords.Add("snow");
                keywords.Add("Chilling");
                keywords.Add("Temperature");
                keywords.Add("Buoyancy");
                keywords.Add("Waves");
            }
            #endregion


            #region Storm
            if (school == School.Storm)
            {
                keywords.Add("Storm");
                keywords.Add("Wind");
                keywords.Add("Electricity");
                keywords.Add("Storms");
                keywords.Add("Energy");
                keywords.Add("Volatility");
                keywords.Add("Instability");
                keywords.Add("Hurricanes");
                keywords.Add("Tempest");
                keywords.Add("Cyclone");
                keywords.Add("Thunder");
                keywords.Add("Lightning");
                keywords.Add("Sparks");
                keywords.Add("Flashes");
                keywords.Add("Light");
                keywords.Add("Forces");
                keywords.Add("Energies");
            }
            #endregion


            #region Arcane
            if (school == School.Arcane)
            {
                keywords.Add("the Arcane");
                keywords.Add("Forces");
                keywords.Add("Energies");
                keywords.Add("Arcane Applications");
                keywords.Add("Mystical");
                keywords.Add("Secrets");
                keywords.Add("Ancients");
                keywords.Add("the Practical Universe");
                keywords.Add("Time");
                keywords.Add("Advanced Applications");
                keywords.Add("Theoretical Elements");
                keywords.Add("Shards");
                keywords.Add("Energies");
            }
            #endregion


            #region Earth
            if (school == School.Earth)
            {
                keywords.Add("Earth");
                keywords.Add("Ground");
                keywords.Add("Stability");
                keywords.Add("Structure");
                keywords.Add("Natural Patterns");
                keywords.Add("Stone");
                keywords.Add("Geometry");
                keywords.Add("Rock");
                keywords.Add("Minerals");
                keywords.Add("Gems");
                keywords.Add("Pillars");
                keywords.Add("Caves");
                keywords.Add("Caverns");
            }
            #endregion


            // Joins one random prefix and one school keyword with a space, for example a prefix
            // followed by "Blaze" for a Fire book.
            return $"{prefixes.ChooseOne()} {keywords.ChooseOne()}";
        }

        protected override void FillBookDetailsInternal()
        {
            school = new[] {
                School.Arcane,
                School.Earth,
                School.Fire,
                School.Ice,
                School.Storm
            }.Choose();

            // Epic reads entry 6 and Legendary entry 7 of the XP table; GetTypeDescription reads
            // the same two entries, so the range it shows matches the roll made here.
            var gainData = MagicProgressionConfig.Config;
            var arr = gainData.xpGainData[6];
            var arrTwo = gainData.xpGainData[7];
            // Relies on rarity being set before this runs; for a rarity other than Epic or
            // Legendary neither case matches, and effect and baseValue keep their prior values.
            switch (rarity)
            {
                case Rarity.Epic:
                    effect = arr.minimumXPGained.RandomRange(arr.maximumXPGained);
                    baseValue = 500.RandomRange(700,100);
                    break;
                case Rarity.Legendary:
                    effect = arrTwo.minimumXPGained.RandomRange(arrTwo.maximumXPGained);
                    baseValue = 700.RandomRange(900,100);
                    break;
            }
            schoolResearchBonus = rarity switch
            {
                Rarity.Epic => 3,
                Rarity.Legendary => 5,
                _ => 1
            };
            // The image key is the enum name, such as "Fire".
            image = school.ToString();
        }


        public override string GetTypeDescription()
        {
            var gainData = MagicProgressionConfig.Config;
            // Only Epic and Legendary have an arm, the only two values RollRarity returns; any
            // other rarity makes this switch expression throw at runtime.
            var arr = rarity switch
            {
                Rarity.Epic => gainData.xpGainData[6],
                Rarity.Legendary => gainData.xpGainData[7]
            };
            // When the config gives a single value the text shows one number, such as +50 Xp;
            // otherwise it shows the range, such as +40-60 Xp.
            if (arr.minimumXPGained == arr.maximumXPGained)
            {
                return
                    $"{Tag.SchoolOpen(school)}{Tag.School(school)} +{arr.minimumXPGained} Xp{Tag.SchoolClose(school)}";
            }
            else
            {
                return
                    $"{Tag.SchoolOpen(school)}{Tag.School(school)} +{arr.minimumXPGained}-{arr.maximumXPGained} Xp{Tag.SchoolClose(school)}";
            }
        }

        public override string GetFeatureDescription()
        {
            // Shows the rolled effect rather than the config range; after FinishBook this is the
            // perk-scaled value.
            return $"{Tag.School(school)} +{effect} XP!";
        }

        public override string TypeAsText()
        {
            return "Magic School Technique";
        }

        public override void FinishBook(bool showEventCard = true)
        {
            // The multiplier is applied to effect in place before the XP is added: a rolled 100
            // with a 20 percent perk grants 120 and leaves effect at 120.
            var perkMultiplier = GetPerkMultiplier();
            effect *= perkMultiplier;
            Game.Instance.player.statExp.Add(school, effect);
            base.FinishBook(showEventCard);
        }

        float GetPerkMultiplier()
        {
            // Outside a Conclave no bonus applies.
            if(!(Game.Instance.player.currentLocation is Conclave cc))
            {
                return 1f;
            }
            var perkBonuses = cc.Owner.Job.GetPerkPercentages();
            if (perkBonuses.None())
            {
                return 1f;
            }
            
            // Only the first perk percentage counts: 25 gives 1 + 25/100 = 1.25.
            return 1f + perkBonuses[0] / 100f;
        }

        public override ulong CreateDataRow()
        {
            // A book reached a second time in the same save returns its existing id instead of
            // writing another row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            var data = new DataRow();
            GameSaveSystem.SaveRow(data, this);

            // School and bonus are copied by the overridden SetBaseItemRow below, so nothing else
            // needs setting here.
            data.SetBaseItemRow(this);

            return data.id;
        }

        /// <summary>
        /// Save form of the book; the school is stored as its enum's integer value and cast back on
        /// load.
        /// </summary>
        public class DataRow : BookDataRow
        {
            public int school;
            public int schoolResearchBonus;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            protected override void SetBaseItem(Item item)
            {
                // Restores the base book fields first, then casts the item, which must be a
                // BookSchool.
                base.SetBaseItem(item);
                ((BookSchool) item).school = (School) school;
                ((BookSchool) item).schoolResearchBonus = schoolResearchBonus;
            }

            public override void SetBaseItemRow(Item item)
            {
                base.SetBaseItemRow(item);
                var book = (BookSchool) item;

                school = (int) book.school;
                schoolResearchBonus = book.schoolResearchBonus;
            }

            public override ISaveable Extract()
            {
                // Builds a fresh BookSchool and copies this row's values into it through
                // SetBaseItem.
                var book = new BookSchool();
                SetBaseItem(book);
                return book;
            }
        }
    }
}
