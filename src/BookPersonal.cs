/*
 * A personal book whose type and feature texts are free strings rather than derived from game
 * data. It starts with empty texts and a base value of 1. Its description replaces the study
 * progress and price lines with a "Personal - Not Sellable" label. Both custom texts are saved as
 * plain strings in its DataRow.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class BookPersonal : Book
    {
        public string customTypeDescription;
        public string customFeatureDescription;

        /// <summary>
        /// Both custom texts start empty, so GetTypeDescription and GetFeatureDescription return
        /// empty strings until they are assigned.
        /// </summary>
        protected override void FillBookDetailsInternal()
        {
            this.customTypeDescription = "";
            this.customFeatureDescription = "";
            this.baseValue = 1;
        }

        /// <summary>
        /// Differs from Book's layout: there is no help text, the narrator and type lines are
        /// unstyled, and the study progress and monetary value lines are left out.
        /// </summary>
        protected override void RebuildDescription(ItemDescriptionBuilder builder)
        {
            builder.TitleFormattedRarity(rarity).Newline(1)
                .Text(GetDescriptionNarrator())
                .Text(GetDescriptionBookType())
                .Text(GetTypeDescription())
                .Text(GetDescriptionLanguage())
                .Newline(1)
                .LegacyStats("\n")
                .Newline(1)
                .Text(Tag.Average("Personal - Not Sellable"))
                .ValidUsePlaces()
                .Creator()
                .PreNewline(2)
                .FlavorText();
        }

        public override string GetTypeDescription()
        {
            return this.customTypeDescription;
        }

        public override string GetFeatureDescription()
        {
            return this.customFeatureDescription;
        }

        public override string TypeAsText() => "Personal Book";

        public override void FinishBook(bool showEventCard = true)
        {
            base.FinishBook(showEventCard: showEventCard);
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) { return GameSaveSystem.visitedObjects[this]; }
            BookPersonal.DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseItemRow(this);
            // The custom texts are copied directly because they are strings, not references to
            // other saveable objects.
            row.customTypeDescription = customTypeDescription;
            row.customFeatureDescription = customFeatureDescription;
            return row.id;
        }

        [global::System.Serializable]
        public class DataRow : Book.BookDataRow
        {
            public string customTypeDescription;
            public string customFeatureDescription;

            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(BookPersonal.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                BookPersonal obj = new BookPersonal();
                SetBaseItem(obj);
                // Restored here in Extract, unlike the object references, which the base class
                // loads in FillReference.
                obj.customTypeDescription = customTypeDescription;
                obj.customFeatureDescription = customFeatureDescription;
                return obj;
            }
        }
    }
}
