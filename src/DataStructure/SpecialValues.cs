/*
 * Holds one shared Undefined marker, distinct from null, which prints as {UNDEFINED}.
 */
namespace Archmage.DataStructure
{
    public static class SpecialValues
    {
        public static readonly UndefinedType Undefined = new UndefinedType();

        public class UndefinedType
        {
            public override string ToString() {
                return "{UNDEFINED}";
            }
        }
    }
}
