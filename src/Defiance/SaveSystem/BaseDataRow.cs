/*
 * Base class for save rows. Each new row gets an id from GameSaveSystem and its runtime type name,
 * and both are kept out of JSON.
 */
namespace Defiance.SaveSystem {

    using Newtonsoft.Json;
    using Archmage;

    public abstract class BaseDataRow {
        [JsonIgnore]
        public ulong id;

        [JsonIgnore]
        public string rowType;

        public BaseDataRow() {
            id = GameSaveSystem.GetNextId();
            rowType = this.GetType().ToString();
        }

        public abstract ISaveable Extract();
    }

}
