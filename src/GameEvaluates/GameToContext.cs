/*
 * Converts a Game to its ownerContext and declares the Game-to-Context pair; a non-Game input
 * makes the as-cast null, and Convert then throws NullReferenceException.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

namespace Archmage.GameEvaluates
{
    public class GameToContext : TypeConverter
    {
        public GameToContext()
        {
            typeIn = typeof(Game);
            typeOut = typeof(Context);
        }

        public override object Convert(object input)
        {
            return (input as Game).ownerContext;
        }
    }
}
