/*
 * Plain record of three strings tying a description to a trait type and data type.
 */
namespace Archmage
{
    public class TraitDescriptionData
    {
        public string traitType;
        public string dataType;
        public string description;
    }
}
