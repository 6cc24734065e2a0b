/*
 * Lets a character share their birthday. Init captures the character's next birthday and exposes
 * it to dialogue as the "birthday" topic tag. OnDo adds nothing beyond the base reaction, and the
 * nested DataRow saves and rebuilds the reaction.
 */
namespace Archmage
{
    public class ReactionTellBirthday : Reaction
    {
        public WorldDate birthday;

        public override string GetDescription()
        {
            return "Tell Skills";
        }

        public override void Init()
        {
            base.Init();
            
            // Read only once, here. The tag returns this stored date even if the character's next
            // birthday moves on later.
            birthday = character.NextBirthday;
            
            tagsTopic.Add("birthday", payload =>
            {
                return birthday;
            });
        }

        public override void OnDo()
        {
            base.OnDo();
            
        }

        public override ulong CreateDataRow()
        {
            // A reaction already saved in this pass returns its recorded id and is not written
            // again.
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
                rowType = typeof(DataRow).ToString();
            }
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var instance = new ReactionTellBirthday();
                SetBaseReaction(instance);
                return instance;
            }
        }
    }
}
