/*
 * Declares UserVariable as a BaseVariable with no members of its own.
 */
namespace Archmage.DataStructure
{
    public class UserVariable : BaseVariable
    {
        public UserVariable() : base()
        {
        }
    }
}
