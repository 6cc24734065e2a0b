/*
 * Maps saveable objects to the data-row ids they were saved under. Entries are grouped in buckets
 * by hash code and then matched by reference, so two distinct objects that hash alike keep
 * separate ids.
 */
using System.Collections.Generic;
using Defiance.SaveSystem;

namespace Archmage
{
    public class DataRowDictionary
    {
        /// <summary>
        /// Maps each hash code to every (object, row id) pair added with it. Add never checks for
        /// an existing pair, so an object can be listed twice; lookups then return the first match.
        /// </summary>
        public Dictionary<int, List<(ISaveable, ulong)>> myObjects = new Dictionary<int, List<(ISaveable, ulong)>>();

        public bool ContainsKey(object key)
        {
            if(myObjects.ContainsKey(key.GetHashCode()) == false)
            {
                return false;
            }

            foreach ((ISaveable, ulong) item in myObjects[key.GetHashCode()])
            {
                // Both operands are typed as object or interface, so == compares references, not
                // Equals.
                if (key == item.Item1)
                {
                    return true;
                }
            }
            return false;
        }

        public void Add(ISaveable obj, ulong dataRowID)
        {
            int hashCode = obj.GetHashCode();
            if (myObjects.ContainsKey(hashCode))
            {
                myObjects[hashCode].Add((obj, dataRowID));
            }
            else
            {
                myObjects.Add(hashCode, new List<(ISaveable, ulong)>() { (obj, dataRowID) });
            }
        }

        /// <summary>
        /// Returns 0 for objects never added; 0 is also the id that GetById maps back to null.
        /// </summary>
        public ulong this[object key]
        {
            get
            {
                if (!ContainsKey(key))
                {
                    return 0;
                }

                foreach ((ISaveable loadedObject, ulong dataRowID) in myObjects[key.GetHashCode()])
                {
                    if (key == loadedObject)
                    {
                        return dataRowID;
                    }
                }

                return 0; //This should never get hit if ContainsKey is working.
            }
        }
    }
}
