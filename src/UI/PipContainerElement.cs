/*
 * Builds a row of pips from a UIPipCollectionData. After clearing the container it creates
 * pipsTotal pips, and the first pipsFilled of them are shown filled.
 */
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Defiance;
using UnityEngine;

namespace Archmage.UI
{
	public class PipContainerElement : BaseUIElement
	{
		#region Components

		[GetByTag("Container")]
		[SerializeField]
		private Transform container;

		#endregion

		protected override void SetupInternal()
		{
			UIPipCollectionData data = evaluateValue.Get<UIPipCollectionData>(context);
			container.DestroyAllChildren();

			// With pipsTotal 5 and pipsFilled 2 you get two filled pips followed by three empty
			// ones. A pipsFilled above pipsTotal fills every pip, and a total of zero or less
			// creates none.
			for (int i = 0; i < data.pipsTotal; i++)
			{
				bool isFilled = i < data.pipsFilled;
				PipElement.Create(container, isFilled);
			}
		}

		public static PipContainerElement Create(Transform parentTransform, EvaluateValue evaluateValue, Context context, string prefabName)
		{
			PipContainerElement instance = ResourceLoader.GetPrefabInstance<PipContainerElement>(parentTransform, prefabName);
			instance.Setup(evaluateValue, context);
			return instance;
		}
	}
}
