/*
 * Lets a character mention their favorite food by registering a "favoriteFood" topic tag in Init.
 * OnDo only runs the base reaction, and saving goes through the nested DataRow.
 */
namespace Archmage
{
    public class ReactionTellFavoriteFood : Reaction
    {
        public Recipe favoriteFood;

        public override string GetDescription()
        {
            return "Tell Favorite Food is {0}";
        }

        public override void Init()
        {
            base.Init();
            
            // The tag reads the fact each time it is evaluated. It therefore gives the character's
            // current favorite food, not the one at Init.
            tagsTopic.Add("favoriteFood", payload =>
            {
                return character.Get<Recipe>(Facts.favoriteFood);
            });
        }

        public override void OnDo()
        {
            base.OnDo();
            
        }

        public override ulong CreateDataRow()
        {
            // An already-visited reaction hands back its recorded id instead of producing a second
            // row.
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
                var instance = new ReactionTellFavoriteFood();
                SetBaseReaction(instance);
                return instance;
            }
        }
    }
}
