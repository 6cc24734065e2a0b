/*
 * A single pip: Create instantiates the pip prefab under a parent, then shows or hides its fill
 * image to mark the pip filled or empty.
 */
using Archmage.GameSaveSystems;
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.UI
{
	public class PipElement : MonoBehaviour
	{
		#region Components

		[GetByTag("Fill")]
		[SerializeField]
		private Image fill;

		#endregion

		private void Setup(bool filled)
		{
			// An empty pip is the same prefab with its fill child deactivated.
			fill.gameObject.SetActive(filled);
		}

		public static PipElement Create(Transform parentTransform, bool filled)
		{
			PipElement instance = ResourceLoader.GetPrefabInstance<PipElement>(parentTransform, "Combat/EnemyBuffDisplay/NewEnemyTooltip/MoralePip");
			instance.Setup(filled);
			return instance;
		}
	}
}
