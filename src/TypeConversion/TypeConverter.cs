/*
 * Base for the converters: each subclass sets typeIn and typeOut in its constructor and overrides
 * Convert, since the base Convert throws NotImplementedException.
 */
using System;

namespace Archmage.TypeConversion
{
    public class TypeConverter
    {
        /// <summary>
        /// The type to be converted
        /// </summary>
        public Type typeIn;

        /// <summary>
        /// The type the converter should output
        /// </summary>
        public Type typeOut;

        public bool TypesMatch(Type typeIn, Type typeOut)
        {
            // The given input type must equal typeIn or be assignable to it, so the Enum converter
            // accepts any enum. The requested output must equal typeOut or derive from or
            // implement it.
            if (!IsMatchOrInherits(typeIn, this.typeIn))
            {
                return false;
            }

            if (!IsMatchOrInherits(typeOut, this.typeOut))
            {
                return false;
            }

            return true;
        }

        private bool IsMatchOrInherits(Type original, Type castTo)
        {
            if (original == castTo)
            {
                return true;
            }

            return castTo.IsAssignableFrom(original);
        }

        public virtual object Convert(object input)
        {
            throw new NotImplementedException();
        }
    }
}
