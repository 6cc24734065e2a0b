using System.Linq;
using System.Collections.Generic;
using System;
using Defiance;
using Archmage;
using Defiance.SaveSystem;

namespace Archmage {
  /// <summary>
  /// List form of a fact: each source has a target count, plus the elements generated so far, which
  /// may be fewer.
  /// </summary>
  public abstract class BaseFactList<T>:BaseFact<T> {
    public Dictionary<ulong, List<T>> listData = new Dictionary<ulong, List<T>>();
    public Dictionary<ulong, int> listCounts = new Dictionary<ulong, int>();

    public abstract int GenerateCount(System.Random random, IFactable source);

    /// <summary>
    /// Gets all of the instances of the Fact of type T for this source
    /// </summary>
    /// <param name="source">A IFactable object</param>
    /// <returns>A List of instances of the fact</returns>
    public List<T> GetAll(IFactable source) {
      // First access creates the list and fills it up to the target count.
      if (!listData.ContainsKey(source.id))
        GenerateAll(Facts.random, source);

			// Fills the list up again when elements were removed or the count was raised.
			if (GetExisting(source).Count < GetTotal(source))
        GenerateAll(Facts.random, source);

			if (this is IFactUpdatable fu) {
				fu.UpdateFactsIfNeccessary(source);
			}

      return listData[source.id];
    }

		public List<T> GetSome(IFactable source, int count) {
			var ans = new List<T>();
			int total = GetTotal(source);
			var existing = new List<T>(GetExisting(source));

			if(existing.Count > total)
				DLogger.Error(ErrorCode.ValidationFailure, $"We generated more facts for {source.id} than originally intended.", ProcessTag.Archmage);

			// Picks count distinct positions out of the target total; positions past the generated
			// elements are generated on demand.
			var indices = utility.ChooseRandomListIndexes(total, count);

			foreach(int index in indices) {
				if(index < existing.Count)
					ans.Add(existing[index]);

				if(index >= existing.Count) {
					var newElement = GenerateInstance(Facts.random, source);
					// canExceedCount is false, so the lazily generated element never raises the
					// target count.
					Add(source, newElement, false);

					ans.Add(newElement);
				}
			}

			if (this is IFactUpdatable fu) {
        fu.UpdateFactsIfNeccessary(source);
      }
			
			return ans;
		}


    /// <summary>
    /// Get the number of instances of this fact for a source
    /// </summary>
    /// <param name="source">A IFactable object</param>
    /// <returns>The count</returns>
    public int GetTotal(IFactable source) {
      // The target count is drawn once per source and kept.
      if (!listCounts.ContainsKey(source.id))
				listCounts.Add(source.id, GenerateCount(Facts.random, source));

      if (this is IFactUpdatable fu) {
        fu.UpdateFactsIfNeccessary(source);
      }

      return listCounts[source.id];
    }

    /// <summary>
    /// Returns the instances of this fact for a source that have already been generated
    /// </summary>
    /// <param name="source">A IFactable object</param>
    /// <returns>A List of instances of the fact</returns>
    public List<T> GetExisting(IFactable source) {
      if (!listData.ContainsKey(source.id))
        return new List<T>();

      if (this is IFactUpdatable fu) {
        fu.UpdateFactsIfNeccessary(source);
      }

      return listData[source.id];
    }

    public virtual List<T> GenerateAll(System.Random random, IFactable source) {
			if (!Exists(source)) {
				listData.Add(source.id, new List<T>());
				Facts.RegisterSource(source);

			}

      // A negative value means the list was filled beyond its count; it is logged and treated as
      // none left.
      int remaining = GetTotal(source) - GetExisting(source).Count;
      if (remaining < 0) {
        UnityEngine.Debug.LogError($"We generated more facts for {source.id} than originally intended.");
        remaining = 0;
      }

      for (int i = 0; i < remaining; i++) {
        T currentItem = GenerateInstance(random, source);
        Add(source, currentItem, false);
      }

      return listData[source.id];
    }

    public override void Remove(IFactable source) {
			if (this is IFactUpdatable fu) {
				fu.DeregisterUpdatableFact(source);
			}

			Facts.DecreaseReferenceCount(source);
      // listCounts keeps its entry, so the next GetAll regenerates the same number of elements.
      listData.Remove(source.id);
    }

    /// <summary>
    /// This method is not supported for fact lists. Use Add()
    /// </summary>
    public override void Set(IFactable source, T value) {
      DLogger.Error(ErrorCode.UnsupportedFunction, "Set() is not supported for fact lists. Add() may be useful as a replacement.", 
												ErrorSeverity.Exception, ProcessTag.Archmage);
    }

    public virtual void Set(IFactable source, List<T> list) {
			if (this is IFactUpdatable fu) {
	      fu.UpdateFactsIfNeccessary(source);
			}

      listData[source.id] = list;
      // The supplied list replaces the old one, and the target count becomes its length.
      listCounts[source.id] = list.Count;
    }

    /// <summary>
    /// This method is not supported for fact lists. Use GetAll() or GetSome()
    /// </summary>
    public override T Get(IFactable source) {
      DLogger.Error(ErrorCode.UnsupportedFunction, "Get() is not supported for fact lists. Use GetAll(), GetSome(), or GetExisting() instead.", 
                        ErrorSeverity.Exception, new ProcessTag[] { });
      return default(T);
    }

    public override bool Exists(IFactable source) {
      if (source == null)
        return false;

      if (!listData.ContainsKey(source.id))
        return false;

      return true;
    }

		public FactNodeHave<T> Have(IFactable source) {
			return new FactNodeHave<T>(this, source);
		}

    /// <summary>
    /// Allows you to add an element to the fact list at runtime, like if something changes the LifeFact
    /// </summary>
    /// <param name="source">Source the source of this fact</param>
    /// <param name="element">Element the generic class we're adding</param>
    public void Add(IFactable source, T element, bool canExceedCount = true) {
			//make data entry for source if it doesn't exist
			if (!Exists(source)) {
				listData.Add(source.id, new List<T>());
				Facts.RegisterSource(source);
			}
      
      // Compares for equality only; a list already above its count does not count as full.
      bool hasEnoughElements = (listData[source.id].Count == GetTotal(source));
      if(hasEnoughElements && !canExceedCount) 
        return;

      // When full and allowed to exceed, the target grows by one, so GetTotal keeps matching the
      // list.
      if(hasEnoughElements &&  canExceedCount)
        listCounts[source.id]++;

      //add element
      listData[source.id].Add(element);
            
    }

		public virtual void Remove(IFactable source, T element) {
			if(!listData.ContainsKey(source.id)) {
				return;
			}

			// The count drops only when the element was in the list, so it keeps in step with it.
			if(listData[source.id].Remove(element))
				listCounts[source.id]--;
		}

		public virtual void RemoveAll(IFactable source, Predicate<T> query) {
			if (!listData.ContainsKey(source.id)) {
				return;
			}

			int remove = listData[source.id].RemoveAll(query);
			// Subtracts the actual number removed, so the count keeps in step with the list.
			listCounts[source.id] -= remove;
		}

		protected override void ResetDataInternal() {
			listCounts.Clear();
			listData.Clear();
			ResetDataInternalFactList();
		}
		protected virtual void ResetDataInternalFactList() {
			//override this if you are inherting BaseFactList directly
			//if you are inherting BaseFact, you want to override ResetDataInternal
		}



		public override string GetValueAsString(IFactable source) {
			if (Exists(source)) {
				return GetExisting(source)?.ToStringList(", ") ?? "null";
			} else {
				return "NA";
			}
		}

		#region SaveSystem
		public override void FillReference(Defiance.SaveSystem.BaseDataRow row) {
			base.FillReference(row);
			BaseFactListDataRow baseFactListDataRow = row as BaseFactListDataRow;
			listData = new Dictionary<ulong, List<T>>() { };
			if (baseFactListDataRow.listDataKeys == null) {
				return;
			}
			for (int i = 0; i < baseFactListDataRow.listDataKeys.Count; i++) {
				listData.Add(baseFactListDataRow.listDataKeys[i], new List<T>() { });
				List<T> list = listData[baseFactListDataRow.listDataKeys[i]];
				for (int j = 0; j < baseFactListDataRow.listDataValues[i].Count; j++) {
					// Always true inside this loop, because the loop only runs when the list has
					// elements.
					if (baseFactListDataRow.listDataValues[i].Count > 0) {
						if (baseFactListDataRow.listValueIsReference[i][j]) {
							ISaveable sd = GameSaveSystem.GetById(Convert.ToUInt64(baseFactListDataRow.listDataValues[i][j]));
							list.Add((T) (object) sd);
						}
						else {
							if (typeof(T) == typeof(float)) {
								list.Add((T) (object) Convert.ToSingle(baseFactListDataRow.listDataValues[i][j]));
							}
							else if (typeof(T) == typeof(ulong)) {
								list.Add((T) (object) Convert.ToUInt64(baseFactListDataRow.listDataValues[i][j]));
							}
							else if (typeof(T) == typeof(int)) {
								list.Add((T) (object) Convert.ToInt32(baseFactListDataRow.listDataValues[i][j]));
							}
							else {
								list.Add((T) baseFactListDataRow.listDataValues[i][j]);
							}
						}
					}
				}
			}
		}

		public abstract class BaseFactListDataRow:BaseFactDataRow {
			/// <summary>
			/// Saved by reference to the live dictionary; loading hands it back through
			/// SetBaseFactList.
			/// </summary>
			public Dictionary<ulong, int> listCounts = new Dictionary<ulong, int>();
			public List<ulong> listDataKeys;
			public List<List<object>> listDataValues;
			public List<List<bool>> listValueIsReference;

			public override void SetBaseFactRow(BaseFact<T> fact) {
				base.SetBaseFactRow(fact);
				// The cast through object is needed because the generic parameter cannot be
				// downcast directly.
				BaseFactList<T> baseFactList = (BaseFactList<T>) (object) fact;
				listCounts = baseFactList.listCounts;

				listDataKeys = new List<ulong>() { };
				listDataValues = new List<List<object>>() { };
				listValueIsReference = new List<List<bool>>() { };
				if (baseFactList.listData == null) {
					return;
				}
				foreach (ulong listDataKey in new List<ulong>(baseFactList.listData.Keys)) {
					List<T> baseFactListData = baseFactList.listData[listDataKey];
					listDataKeys.Add(listDataKey);
					List<object> listDataValue = new List<object>() { };
					listDataValues.Add(listDataValue);
					List<bool> bools = new List<bool>() { };
					listValueIsReference.Add(bools);
					if (baseFactListData != null) {
						for (int j = 0; j < baseFactListData.Count; j++) {
							if (baseFactListData[j] is ISaveable saveItem) {
								bools.Add(true);
								listDataValue.Add((saveItem != null) ? saveItem.CreateDataRow() : 0);
							}
							else {
								bools.Add(false);
								listDataValue.Add(baseFactListData[j]);
							}
						}
					}
				}


			}

			public virtual void SetBaseFactList(BaseFactList<T> fact) {
				fact.listCounts = listCounts;
			}
		}
		#endregion
	}
}
