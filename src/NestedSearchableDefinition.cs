using UnityEngine;

namespace Archmage
{
    /// <summary>
    /// Marks a part inside a lootable prefab (a drawer, a shelf) that is searched on its own; DunGen
    /// turns each marked part into a searchable feature of its own.
    /// </summary>
    public class NestedSearchableDefinition : MonoBehaviour
    {
    }
}
