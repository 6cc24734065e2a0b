/*
 * Instantiates the spacer prefab and sizes it from a UISpacerData. It uses x as the preferred
 * width and y as the preferred height, so a surrounding layout reserves that much empty space.
 */
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.UI
{
	public class SpacerElement : BaseUIElement
	{
		[GetByTag("LayoutElement")]
		[SerializeField]
		private LayoutElement layoutElement;

		protected override void SetupInternal()
		{
			UISpacerData data = evaluateValue.Get<UISpacerData>(context);
			layoutElement.preferredWidth = data.x;
			layoutElement.preferredHeight = data.y;
		}

		public static SpacerElement Create(Transform parentTransform, EvaluateValue evaluateValue, Context context)
		{
			SpacerElement instance = ResourceLoader.GetPrefabInstance<SpacerElement>(parentTransform, "UI/Spacer");
			instance.Setup(evaluateValue, context);
			return instance;
		}
	}
}
