/*
 * Extension methods that let an IFactable run fact operations in source-first form, such as
 * person.Get(Facts.gender), by forwarding each call to the matching BaseFact or BaseFactList
 * method. Every method except the list Set overload first throws NullReferenceException with the
 * message "Source was null." when the source is null. The Has and Have forms return node objects
 * that callers chain, as in Has(...).ThatHas(...).ThenGet(out value) elsewhere in this code.
 */
using System;
using System.Collections.Generic;

namespace Archmage
{
    public static class FactExtensions
    {
        public static T Get<T>(this IFactable source, BaseFact<T> factType)
        {
            if (source == null) throw new NullReferenceException("Source was null.");
            return factType.Get(source);
        }

        /// <summary>
        /// Returns the node from the fact rather than a bool, so callers can chain further checks
        /// on it.
        /// </summary>
        public static FactNodeHas<T> Has<T>(this IFactable source, BaseFact<T> factType)
        {
            if (source == null) throw new NullReferenceException("Source was null.");
            return factType.Has(source);
        }

        /// <summary>
        /// True when the fact is absent, or when it is present and Has(source).AndIs(OR) is true;
        /// OR defaults to default(T), so with T as int and OR omitted the second test is AndIs(0).
        /// </summary>
        public static bool IsMissing<T>(this IFactable source, BaseFact<T> factType, T OR = default(T))
        {
            if (source == null) throw new NullReferenceException("Source was null.");
            return !factType.Has(source) || factType.Has(source).AndIs(OR);
        }

        public static string GetValueAsString<T>(this IFactable source, BaseFact<T> factType)
        {
            if (source == null) throw new NullReferenceException("Source was null.");
            return factType.GetValueAsString(source);
        }

        public static void Remove<T>(this IFactable source, BaseFact<T> factType)
        {
            if (source == null) throw new NullReferenceException("Source was null.");
            factType.Remove(source);
        }

        public static void Set<T>(this IFactable source, BaseFact<T> factType, T value)
        {
            if (source == null) throw new NullReferenceException("Source was null.");
            factType.Set(source, value);
        }

        public static List<T> GetAll<T>(this IFactable source, BaseFactList<T> factList)
        {
            if (source == null) throw new NullReferenceException("Source was null.");
            return factList.GetAll(source);
        }

        /// <summary>
        /// The count is passed through unchanged to the list's GetSome.
        /// </summary>
        public static List<T> GetSome<T>(this IFactable source, BaseFactList<T> factList, int count)
        {
            if (source == null) throw new NullReferenceException("Source was null.");
            return factList.GetSome(source, count);
        }

        public static List<T> GetExisting<T>(this IFactable source, BaseFactList<T> factList)
        {
            if (source == null) throw new NullReferenceException("Source was null.");
            return factList.GetExisting(source);
        }

        public static int GetTotal<T>(this IFactable source, BaseFactList<T> factList)
        {
            if (source == null) throw new NullReferenceException("Source was null.");
            return factList.GetTotal(source);
        }

        /// <summary>
        /// canExceedCount defaults to true here and is handed on to the list's Add.
        /// </summary>
        public static void Add<T>(this IFactable source, BaseFactList<T> factList, T element, bool canExceedCount = true)
        {
            if (source == null) throw new NullReferenceException("Source was null.");
            factList.Add(source, element, canExceedCount);
        }

        public static void Remove<T>(this IFactable source, BaseFactList<T> factList, T element)
        {
            if (source == null) throw new NullReferenceException("Source was null.");
            factList.Remove(source, element);
        }

        /// <summary>
        /// Removes every element of the source's list that matches query.
        /// </summary>
        public static void RemoveAll<T>(this IFactable source, BaseFactList<T> factList, Predicate<T> query)
        {
            if (source == null) throw new NullReferenceException("Source was null.");
            factList.RemoveAll(source, query);
        }

        public static FactNodeHave<T> Have<T>(this IFactable source, BaseFactList<T> factList)
        {
            if (source == null) throw new NullReferenceException("Source was null.");
            return factList.Have(source);
        }

        /// <summary>
        /// Replaces the source's whole list with value through the list fact's Set.
        /// </summary>
        public static void Set<T>(this IFactable source, BaseFactList<T> factType, List<T> value)
        {
            factType.Set(source, value);
        }
    }
}
