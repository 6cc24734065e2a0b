/*
 * Keeps one ready item per generator, so callers can read or take the item of a given runtime
 * type, or a random one. Taking an item calls that slot's generator again to refill the slot,
 * while reading leaves the item in place.
 */
using System;
using Defiance;

namespace Archmage
{
public class RefillableCache<T>
{
	private Func<T>[] generators;
	private T[] items;
	private Type[] types;

	public int Count => items.Length;

	public RefillableCache(Func<T>[] generators)
	{
		this.generators = generators;
		items = new T[this.generators.Length];
		types = new Type[this.generators.Length];
		for (int i1 = 0; i1 < this.generators.Length; i1++)
		{
			var generator = this.generators[i1];
			// A null generator is logged, and its slot keeps the default item and a null type.
			if (generator == null)
			{
				DLogger.Error(629, $"No generator found at position {i1} for the given cache constructor.");
				continue;
			}

			var item = generator();
			items[i1] = item;
			// types is filled only here, so lookups match the exact runtime type of each
			// generator's first item, and the first matching slot wins.
			types[i1] = item?.GetType();
		}
	}

	public T Take(Type type)
	{
		var i1 = GetItemIndex(type);

		if (i1 == -1)
		{
			DLogger.Error(630, $"Could not find an instance for type {type}. Returning default value (likely null).", ProcessTag.RefillableCache);
			return default;
		}

		var retval = items[i1];
		var replace = generators[i1]();
		items[i1] = replace;

		return retval;
	}

	public T TakeRandom()
	{
		var i1 = utility.Random(items.Length - 1);
		var retval = items[i1];
		var replace = generators[i1]();
		items[i1] = replace;

		return retval;
	}

	public T Read(Type type)
	{
		var i1 = GetItemIndex(type);

		if (i1 == -1)
		{
			DLogger.Error(631, $"Could not find an instance for type {type}. Returning default value (likely null).", ProcessTag.RefillableCache);
			return default;
		}

		return items[i1];
	}

	public T[] ReadAll()
	{
		// Returns the backing array itself, not a copy.
		return items;
	}

	private int GetItemIndex(Type type)
	{
		for (int i1 = 0; i1 < types.Length; i1++)
		{
			if (types[i1] == type)
			{
				return i1;
			}
		}

		return -1;
	}
}
}
