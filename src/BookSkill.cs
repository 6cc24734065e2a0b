/*
 * Defines a book that raises one player skill. Filling its details picks a useful skill, then
 * rarity sets how many points it gives and its value. The image falls back to a generic one when
 * no event-card texture exists for the skill. FinishBook adds the points to the player's stat, and
 * the nested DataRow saves the skill beside the base book fields.
 */
using System.Collections.Generic;
using Archmage.GameSaveSystems;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class BookSkill : Book
    {
        public Stat skill;

        protected override void FillBookDetailsInternal()
        {
            skill = Constants.allPlayerUsefulSkills.ChooseOne();
            baseValue = 500.RandomRange(900,100);
            // Common and any rarity not listed below give a single point; Rare rolls d3, while
            // Epic and Legendary override both effect and value.
            effect = 1;
            if (rarity == Rarity.Rare)
            {
                effect = utility.d3();
            }

            if (rarity == Rarity.Epic)
            {
                effect = 2.RandomRange(5);
                baseValue = 1000.RandomRange(2000, 100);
            }

            if (rarity == Rarity.Legendary)
            {
                effect = 4.RandomRange(7);
                baseValue = 2000.RandomRange(4000, 200);
            }
            //Scarily hardcoded lol, bet you that will have issues someday
            if (ResourceLoader.GetResourceData("Textures/EventCards/" + skill, true) != null)
            {
                // Used only when a texture named after the skill's enum exists under
                // Textures/EventCards; otherwise the generic craft image below is used.
                image = skill.ToString();
            }
            else
            {
                image = "craft";

            }
        }

        public override string GenerateTitle()
        {
            //Lots of synonyms for knowledge lol
            var prefixes = GetStandardTitlePrefixes();
            var keywords = new List<string>();
            keywords.Add("Higher Thought");
            keywords.Add("Knowledge");
            keywords.Add("Wisdom");
            keywords.Add("Culture");
            // The world's name and the skill's spaced name join the fixed words, so a title can
            // mention either.
            keywords.Add(Game.Instance.world.name);
            keywords.Add("Facts");
            keywords.Add("Truths");
            keywords.Add("Skill");
            keywords.Add(skill.ToSpacedString());
        
            return $"{prefixes.ChooseOne()} {keywords.ChooseOne()}";
        }

        public override string GetTypeDescription()
        {
            return $"{Tag.SkillOpen()}{skill} +{effect}{Tag.SkillClose()}";
        }

        public override string GetFeatureDescription()
        {
            return $"Learned {Tag.Skill(skill.ToSpacedString())} +{effect}";
        }

        public override string TypeAsText()
        {
            return "Skill";
        }

        public override void FinishBook(bool showEventCard = true)
        {
            // Adds effect to the skill unscaled; unlike the school book, no location bonus
            // applies.
            Game.Instance.player.AdjustStat(skill, effect);
            base.FinishBook(showEventCard);
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            var data = new DataRow();
            GameSaveSystem.SaveRow(data, this);

            data.SetBaseItemRow(this);
            // DataRow has no SetBaseItemRow override, so the skill is written here after the base
            // fields.
            data.skill = (int) skill;
            return data.id;
        }

        public class DataRow : BookDataRow
        {
            public int skill;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var book = new BookSkill();
                SetBaseItem(book);
                // The skill is restored after SetBaseItem, mirroring the order in which it was
                // saved.
                book.skill = (Stat) skill;
                return book;
            }
        }
    }
}
