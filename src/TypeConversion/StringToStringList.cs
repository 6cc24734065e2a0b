/*
 * Wraps the whole string as the only element of a new List<string>, without splitting, so "a,b"
 * gives one item.
 */
using System;
using System.Collections.Generic;

namespace Archmage.TypeConversion
{
    public class StringToStringList : TypeConverter
    {
        public StringToStringList()
        {
            typeIn = typeof(string);
            typeOut = typeof(List<string>);
        }

        public override object Convert(object input)
        {
            string str = (string)input;
            List<string> l = new List<string> { str };
            return l;
        }
    }
}
