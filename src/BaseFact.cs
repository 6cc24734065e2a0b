/*
 * Caches one value of type T per source id, making it on first request and keeping it in data. Get
 * drives generation through GenerateInstance, which registers updatable facts before calling the
 * subclass's Generate. While a value is being made, its id sits in currentlyGenerating, so a fact
 * whose generation asks for itself again is caught. Subclasses that also implement IFactUpdatable
 * have their update hook run by Get and Set and are deregistered by Remove. For saving,
 * BaseFactDataRow flattens data into parallel key, value and reference-flag lists, and
 * FillReference rebuilds the dictionary from them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
	public abstract class BaseFact<T>:IBaseFact, ISaveable {
    public Dictionary<ulong, T> data = new Dictionary<ulong, T>();
    /// <summary>
    /// Ids whose value is being made right now; an id is here only between the Add and the Remove
    /// that surround GenerateInstance in Get.
    /// </summary>
    private List<ulong> currentlyGenerating = new List<ulong>();
    public abstract object Generate(System.Random random, IFactable source);

    /// <summary>
    /// Gets or the individual instance of the Fact of type T for this source
    /// </summary>
    /// <param name="source">A IFactable object</param>
    /// <returns>The instance of the fact</returns>
    public virtual T Get(IFactable source) {
      if (!Exists(source)) {
				// Meeting the id again before its value is stored means Generate for this source
				// led back into Get for the same source. Returning default ends that inner call,
				// and the outer call still stores its own result.
				if (currentlyGenerating.Contains(source.id)) {
					DLogger.Error(ErrorCode.CyclicalDependency, $"Cyclical dependency detected trying to generate {GetType()} [{source.id}]." +
						$"The code generation {GetType()} involves recursive calls to generate the fact.", ProcessTag.Archmage);
					return default(T);
				}

				currentlyGenerating.Add(source.id);
				T newF = GenerateInstance(Facts.random, source);
				data[source.id] = newF;
				Facts.RegisterSource(source);

				currentlyGenerating.Remove(source.id);


      }

			// The update hook runs on every call, whether the value was cached or just made.
			if (this is IFactUpdatable fu) {
				fu.UpdateFactsIfNeccessary(source);
			}

      return data[source.id];
    }

    public virtual List<IFactable> SourcesOf(T value) {
      return
        data
        .Where(x => {
          var v = x.Value;
          // A null value never matches, so asking for the sources of null gives an empty list.
          return (v != null && v.Equals(value));
        }) //filter to values we're looking for
        .Select(x => x.Key) //get their ids
        .Select(id => Facts.GetSource(id))
        .ToList();
    }

    public virtual void Remove(IFactable source) {
			if (this is IFactUpdatable fu) {
				fu.DeregisterUpdatableFact(source);
			}

			Facts.DecreaseReferenceCount(source);
      data.Remove(source.id);
    }

    public virtual void Set(IFactable source, T value) {
			// A new key is added first so the update hook already finds an entry. The assignment
			// after the hook then writes the value in either case.
			if (!Exists(source))
				data.Add(source.id, value);

			if (this is IFactUpdatable fu) {
        fu.UpdateFactsIfNeccessary(source);
      }

			data[source.id] = value;
			OnSet(source, value);
		}

		protected virtual void OnSet(IFactable source, T value) {
			//override for stuff you want to trigger when a value is set
		}

		public virtual bool Exists(IFactable source) {
			if (source == null)
				return false;

      if (!data.ContainsKey(source.id))
        return false;
	
      return true;
    }

		public FactNodeHas<T> Has(IFactable source) {
			return new FactNodeHas<T>(this, source);
		}

    public void ResetData() {
      data.Clear();
			// Clearing this too means a reset made during generation leaves no id marked as in
			// progress.
			currentlyGenerating.Clear();
			ResetDataInternal();
    }
		protected virtual void ResetDataInternal() {
			//override this if you are inheriting BaseFact directly
			//if you are inheriting BaseFactList, you want to override ResetDataInternalFactList
		}


    public List<ulong> GetAllIDs() {
      return data.Keys.ToList();
    }

		public virtual string GetValueAsString(IFactable source) {
			// Exists is checked first so that printing never starts generation. Get then only
			// reads the cached value and runs the update hook.
			if (Exists(source)) {
				T value = Get(source);
				return value?.ToString() ?? "null";
			} else {
				return "NA";
			}
		}

    public T GenerateInstance(System.Random random, IFactable source) {
			//generate new random value for this item
		
			//register this source for updates if the fact is updatable
			if (this is IFactUpdatable fu) {
				fu.RegisterUpdatableFact(source);
			}

      return (T) Generate(Facts.random, source);
    }

		public override string ToString () {
			return $"{data.Count} entries";
		}

		#region SaveSystem
		public virtual ulong CreateDataRow() {
			// The base fact writes no row and returns id 0; subclasses such as FactBirthdate build
			// and fill their own row.
			return 0;
		}
		public virtual void FillReference(BaseDataRow row) {
			BaseFactDataRow baseFactDataRow = row as BaseFactDataRow;
			data = new Dictionary<ulong, T>() { };
			if (baseFactDataRow.dataKeys == null) {
				return;
			}
			for (int i = 0; i < baseFactDataRow.dataKeys.Count; i++) {
				// A reference value was saved as the row id that its CreateDataRow returned, so it
				// is restored by looking up that id.
				if (baseFactDataRow.valueIsReference[i]) {
					ISaveable sd = GameSaveSystem.GetById(Convert.ToUInt64(baseFactDataRow.dataValues[i]));
					data.Add(baseFactDataRow.dataKeys[i], (T) (object) sd);
				}
				else {
					// Convert turns the stored object into T's exact type, so the unboxing cast to
					// float, ulong or int succeeds.
					if (typeof(T) == typeof(float)) {
						data.Add(baseFactDataRow.dataKeys[i], (T) (object) Convert.ToSingle(baseFactDataRow.dataValues[i]));
					}
					else if (typeof(T) == typeof(ulong)) {
						data.Add(baseFactDataRow.dataKeys[i], (T) (object) Convert.ToUInt64(baseFactDataRow.dataValues[i]));
					}
					else if (typeof(T) == typeof(int)) {
						data.Add(baseFactDataRow.dataKeys[i], (T) (object) Convert.ToInt32(baseFactDataRow.dataValues[i]));
					}
					else if (typeof(T).IsEnum) {
						// Enums are parsed from their string form.
						data.Add(baseFactDataRow.dataKeys[i], (T) System.Enum.Parse(typeof(T), baseFactDataRow.dataValues[i].ToString()));
					}
					else {
						data.Add(baseFactDataRow.dataKeys[i], (T) baseFactDataRow.dataValues[i]);
					}
				}
			}
		}

		public abstract class BaseFactDataRow:BaseDataRow {
			public List<ulong> dataKeys;
			public List<object> dataValues;
			public List<bool> valueIsReference;

			public virtual void SetBaseFactRow(BaseFact<T> fact) {
				dataKeys = new List<ulong>() { };
				dataValues = new List<object>() { };
				valueIsReference = new List<bool>() { };
				if (fact.data == null) {
					return;
				}
				// Keys are copied into a new list before the loop. Each key adds one entry to all
				// three lists, so they stay index-aligned.
				foreach (ulong dataKey in new List<ulong>(fact.data.Keys)) {
					dataKeys.Add(dataKey);
					if (fact.data[dataKey] is ISaveable saveItem) {
						valueIsReference.Add(true);
						dataValues.Add((saveItem != null) ? saveItem.CreateDataRow() : 0);
					}
					else {
						valueIsReference.Add(false);
						dataValues.Add(fact.data[dataKey]);
					}
				}
			}
		}
		#endregion
	}
}
