/*
 * UI element with no content of its own, used to place a static prefab such as a divider. Create
 * instantiates the prefab at prefabPath and runs the base Setup.
 */
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using UnityEngine;

namespace Archmage.UI
{
	public class SimpleElement : BaseUIElement
	{
		protected override void SetupInternal()
		{
		}

		public static SimpleElement Create(Transform parentTransform, EvaluateValue evaluateValue, Context context, string prefabPath)
		{
			SimpleElement instance = ResourceLoader.GetPrefabInstance<SimpleElement>(parentTransform, prefabPath);
			instance.Setup(evaluateValue, context);
			return instance;
		}
	}
}
