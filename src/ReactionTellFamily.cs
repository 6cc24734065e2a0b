/*
 * Lets a character talk about their immediate family. Init fetches the family fact once and
 * exposes it as the "family" topic tag. OnDo adds nothing beyond the base reaction, and the nested
 * DataRow handles saving.
 */
namespace Archmage
{
    public class ReactionTellFamily : Reaction
    {
        public Family family;

        public override string GetDescription()
        {
                return $"Tell Family";
        }

        public override void Init()
        {
            base.Init();
            
            // Looked up once. The tag then returns this stored value rather than a fresh lookup.
            family = character.Get<Family>(Facts.familyImmediate);
            
            tagsTopic.Add("family", payload =>
            {
                return family;
            });
        }

        public override void OnDo()
        {
            base.OnDo();
            
        }
        public override ulong CreateDataRow()
        {
            // Returns the id this reaction already received in the current save, so it is written
            // once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseReactionRow(this);
            return row.id;
        }

        public class DataRow : ReactionDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                // Records Archmage.ReactionTellFamily+DataRow as the row type.
                rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var instance = new ReactionTellFamily();
                SetBaseReaction(instance);
                return instance;
            }
        }
    }
}
