/*
 * Formats a Range as one number when IsMinMaxEqual is true, and otherwise as min and max joined by
 * a hyphen, so 2 and 5 give "2-5".
 */
using Archmage.DataStructure;
using System;

namespace Archmage.TypeConversion
{
    public class RangeToString : TypeConverter
    {
        public RangeToString()
        {
            typeIn = typeof(Range);
            typeOut = typeof(string);
        }

        public override object Convert(object input)
        {
            Range t = (Range)input;
            string output;

            if (t.IsMinMaxEqual())
            {
                output = t.min.ToString();
            }
            else
            {
                output = String.Format("{0}-{1}", t.min, t.max);
            }

            return output;
        }
    }
}
