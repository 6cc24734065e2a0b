/*
 * Keeps the process-wide registry of value functions and alias value functions. Each set is stored
 * both as a list and as a dictionary keyed by GetTypeName. Registering a name again replaces the
 * earlier entry, lookups of unknown names return null, and Dispose empties all four collections.
 * The collections are static and shared by every caller, so lookups succeed only after the
 * matching registration has run.
 */
using System.Collections.Generic;
using QFSW.QC;
using UnityEngine;

// DO NOT ALTER
namespace Archmage.DataStructure
{
	public static class ValueFunctionManager
	{
		/// <summary>
		/// Ordered list kept in step with the dictionary below. GetAllValueFunctions hands out a
		/// copy of it.
		/// </summary>
		static List<ValueFunctionBase> availableValueFunctions = new List<ValueFunctionBase>();
		static Dictionary<string, ValueFunctionBase> availableValueFunctionsById = new Dictionary<string, ValueFunctionBase>();
		static List<ValueFunctionBase> availableValueFunctionAliases = new List<ValueFunctionBase>();
		static Dictionary<string, ValueFunctionBase> availableValueFunctionAliasesById = new Dictionary<string, ValueFunctionBase>();

		/// <summary>
		/// Creates one instance of T to read its type name. If the name is already registered, the
		/// earlier instance is removed from the list, so the list and the dictionary never hold two
		/// entries for one key. The newest registration goes to the end of the list.
		/// </summary>
		public static void Register<T>() where T : ValueFunctionBase, new()
		{
			var obj = new T();
			var key = obj.GetTypeName();
			// TryGetValue leaves old as null when the key is missing, so the removal is skipped on
			// first registration.
			availableValueFunctionsById.TryGetValue(key, out var old);
			if (old != null)
			{
				availableValueFunctions.Remove(old);
			}
			availableValueFunctions.Add(obj);
			availableValueFunctionsById[key] = obj;
		}

		internal static void RegisterAlias(ValueFunctionEvaluateValueAlias valueFunction)
		{
			var key = valueFunction.GetTypeName();
			availableValueFunctionAliasesById.TryGetValue(key, out var old);
			if (old != null)
			{
				availableValueFunctionAliases.Remove(old);
			}
			availableValueFunctionAliases.Add(valueFunction);
			availableValueFunctionAliasesById[key] = valueFunction;
		}

		/// <summary>
		/// Returns null for an unknown id instead of throwing.
		/// </summary>
		public static ValueFunctionBase GetValueFunction(string id)
		{
			availableValueFunctionsById.TryGetValue(id, out var result);
			return result;
		}

		public static ValueFunctionBase GetValueFunctionAlias(string id)
		{
			availableValueFunctionAliasesById.TryGetValue(id, out var result);
			return result;
		}

		public static void Dispose()
		{
			availableValueFunctions.Clear();
			availableValueFunctionsById.Clear();
			availableValueFunctionAliases.Clear();
			availableValueFunctionAliasesById.Clear();
		}

		public static List<ValueFunctionBase> GetAllValueFunctions()
		{
			// Returns a new list, so callers cannot add or remove registry entries through it; the
			// function objects inside are shared.
			return new List<ValueFunctionBase>(availableValueFunctions);
		}
	}
}
