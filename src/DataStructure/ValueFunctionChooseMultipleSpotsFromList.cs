using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;
using Archmage.Combat;
using Debug = Defiance.DLogger;

namespace Archmage.DataStructure
{
    /// <summary>
    /// Provides an evaluate value that picks N random grid spots from a list. It validates the
    /// list, builds the list of its indices, lets utility.random.TakeMultiple choose N of them, and
    /// returns the spots at those indices as a new List&lt;GridSpot&gt;.
    /// </summary>
    public class ValueFunctionChooseMultipleSpotsFromList : ValueFunctionBase
    {
        public ValueFunctionChooseMultipleSpotsFromList() : base()
        {
            contract.label = "Pick N from list";
            contract.description = "Gets random N spots from the list";
            
            // label
            contract.AddText("Get random ");
            contract.AddRequirement<int>("N");
            contract.AddText(" items from ");
            // list of stuff
            contract.AddRequirement<IList>("List");
            contract.AddText(".");

            contract.deliverType = typeof(IList);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var numberToPick = await Extract<int>(vars, 0, context);

            var theList = await Extract<IList>(vars, 1, context);

            // Null, empty and non-GridSpot lists log an error and return null rather than
            // throwing.
            if (theList == null || theList.Count == 0)
            {
                Debug.Error("Can't pick from empty/null list.");
                return null;
            }

            // Only element 0 is type-checked; the cast below expects every other element to be a
            // GridSpot as well.
            if (!(theList[0] is GridSpot))
            {
                Debug.Error($"Can't pick battle spots from a list of {theList[0].GetType().Name}s.");
                return null;
            }

            var selectedGridSpots = new List<GridSpot>();
            // Picking indices rather than elements keeps the selection independent of the element
            // type until the final cast; for a list of five spots the candidates are 0 through 4.
            var selectableIndices = new List<int>();

            for (int i = 0; i < theList.Count; i++)
            {
                selectableIndices.Add(i);
            }

            var selectedIndices = utility.random.TakeMultiple(selectableIndices, numberToPick);

            foreach (var selectedIndex in selectedIndices)
            {
                selectedGridSpots.Add((GridSpot) theList[selectedIndex]);
            }

            return selectedGridSpots;
        }

        public override string GetTypeName()
        {
            return "ChooseMultipleSpotsFromList";
        }
    }
}
