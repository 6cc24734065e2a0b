/*
 * Wraps the whole string as the single element of a List<string> returned as IList; nothing is
 * split, so "a,b" gives one item.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Archmage.TypeConversion
{
    public class StringToIList : TypeConverter
    {
        public StringToIList()
        {
            typeIn = typeof(string);
            typeOut = typeof(IList);
        }

        public override object Convert(object input)
        {
            string listOfStrings = (string)input;
            IList l = new List<string> { listOfStrings };

            return l;
        }
    }
}
