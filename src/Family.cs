/*
 * A saveable group of parents and children whose surname is stored on the root family of its
 * lineage. GetRootFamily picks a lineage-bearing parent, moves to that parent's family of origin,
 * and repeats until a family has no bearer or no origin, returning that family; the family name is
 * read and written there, so families along one line share one name. Save rows store only the id,
 * and loading puts it back through the object initializer because the constructor skips id
 * assignment while loading.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage
{
    public class Family : IFactable, ISaveable
    {
        public ulong id { get; set; }

        public Family()
        {
            // While loading the id stays unset here, since Extract assigns the saved id right
            // after construction.
            if (ApplicationMaster.isLoading) return;
            id = Game.Instance.GetNextId();
        }

        public ulong GetID()
        {
            return id;
        }
        public string GetFamilyName() => GetRootFamily().Get(Facts.familyName);
        public void SetFamilyName(string name)
        {
            GetRootFamily().Set(Facts.familyName, name);
        }
        public Family GetRootFamily()
        {
            Character initialLineageBearer = GetLineageBearer();
            Family rootFamily = initialLineageBearer?.Has(Facts.familyOfOrigin).Get() ?? null;
            // If the bearer has no family of origin, this family is the root.
            return rootFamily?.GetRootFamily() ?? this;
        }
        private Character GetLineageBearer()
        {
            Character root = null;
            // With zero parents or more than two, no bearer is chosen and this family is its own
            // root.
            int totalNumParents = this.GetTotal(Facts.parents);
            if (totalNumParents == 1)
            {
                root = this.Have(Facts.parents).GetFirst();
            }
            if (totalNumParents == 2)
            {
                // With two parents a male parent is sought; if the first query finds none, a
                // second query over GetAll tries again, and root stays null when neither parent is
                // male.
                if (!this.Have(Facts.parents).Where(x => x.Has(Facts.gender).AndIs(true)).First().ThenGet(out root))
                {
                    root = this.GetAll(Facts.parents).
                     Where(x => x.Get(Facts.gender).IsMale)
                    .FirstOrDefault();
                }
            }
            return root;
        }

        #region Save/Load
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
              return GameSaveSystem.visitedObjects[this];
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.factableId = id;
            return row.id;
        }
        public class DataRow : BaseDataRow
        {
            public ulong factableId;
            public DataRow() { id = GameSaveSystem.GetNextId(); rowType = typeof(DataRow).ToString(); }
            public override ISaveable Extract()
            {
                return new Family()
                {
                    id = factableId,
                };
            }
        }
        public virtual void FillReference(BaseDataRow row)
        {

        }
        #endregion
        /// <summary>
        /// The character is the only parent, so they become the lineage bearer and root lookups
        /// continue through their family of origin.
        /// </summary>
        public static Family CreateFamilyWithOnlySelf(Character character)
        {
            Family family = new Family();
            family.Set(Facts.parents, new List<Character> { character });
            family.Set(Facts.children, new List<Character>());
            return family;
        }
    }
}
