/*
 * Save interface whose default methods return id 0 and do nothing.
 */
namespace Defiance.SaveSystem {

    public interface ISaveable {
        public ulong CreateDataRow() {
            return 0;
        }

        public void FillReference(BaseDataRow row) {}
    }

}
