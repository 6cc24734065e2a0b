using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
    /// <summary>
    /// An entry of the turn order; processing it records and dispatches its battle record in the
    /// current strand.
    /// </summary>
    public abstract class TurnEvent
    {
        public abstract Task Process(Context context);
    }
}
