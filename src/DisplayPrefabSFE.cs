/*
 * Shows a tagged child of the primary fade canvas while the effect plays and hides it again when
 * the effect stops.
 */
using UnityEngine;

namespace Archmage
{
	public class DisplayPrefabSFE:ScreenFadeEffect
	{
		string prefabTag;
		GameObject prefab;

		public DisplayPrefabSFE(string prefabTag)
		{
			this.prefabTag = prefabTag;
		}
		protected override void Start()
		{
			// The object is looked up again on every start.
			prefab = Game.Instance.screenFadeManager.GetTaggedObject(prefabTag);
			prefab.SetActive(true);
		}

		protected override void Stop()
		{
			prefab.SetActive(false);
		}
	}
}
