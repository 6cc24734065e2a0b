// Stand-in for the Unity engine's UI package (UnityEngine.EventSystems): the base of all UI components.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public bool IsDestroyed()
		{
			return this == null;
		}
	}
}
