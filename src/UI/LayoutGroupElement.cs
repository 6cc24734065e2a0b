/*
 * Renders a box or row of tooltip content. On setup it clears its container, reads a
 * UILayoutGroupData from its evaluate value, and passes each child to a renderer chosen by the
 * child's value-function type. Each renderer instantiates one prefab under the container through
 * the Create factory of a matching element class. Box and row children come back through this
 * class's own Create, so layouts can nest to any depth. Create loads the prefab and then calls
 * Setup with the given value and context, so the whole subtree is built as soon as it is created.
 */
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Defiance;
using UnityEngine;

namespace Archmage.UI
{
	public class LayoutGroupElement : BaseUIElement
	{
		#region Components

		/// <summary>
		/// Parent transform for every element this group creates. It is found by tag and emptied at
		/// the start of each setup.
		/// </summary>
		[GetByTag("Container")]
		[SerializeField]
		private Transform container;

		#endregion

		/// <summary>
		/// Lookup from a value-function type to the method that renders it. It is filled in
		/// SetupInternal and then run over the group's children.
		/// </summary>
		private EvaluatesToItemRenderers itemRenderers = new EvaluatesToItemRenderers();

		protected override void SetupInternal()
		{
			// Registers one renderer per supported child type. The renderers differ only in the
			// element class they create and the prefab path they pass to it.
			itemRenderers.Add<ValueFunctionUIDescriptiveHeader>(ProcessUIDescriptiveHeader);
			itemRenderers.Add<ValueFunctionUIHeader>(ProcessUIHeader);
			itemRenderers.Add<ValueFunctionUIBox>(ProcessUIBox);
			itemRenderers.Add<ValueFunctionUIRow>(ProcessUIRow);
			itemRenderers.Add<ValueFunctionUIText>(ProcessUIText);
			itemRenderers.Add<ValueFunctionUIAP>(ProcessUIAP);
			itemRenderers.Add<ValueFunctionUIAra>(ProcessUIAra);
			itemRenderers.Add<ValueFunctionUISpacer>(ProcessUISpacer);
			itemRenderers.Add<ValueFunctionUIDivider>(ProcessUIDivider);
			itemRenderers.Add<ValueFunctionUIBullet>(ProcessUIBullet);
			itemRenderers.Add<ValueFunctionUISubBullet>(ProcessUISubBullet);
			itemRenderers.Add<ValueFunctionUISubSubBullet>(ProcessUISubSubBullet);
			itemRenderers.Add<ValueFunctionUISpellTargets>(ProcessUISpellTargets);
			itemRenderers.Add<ValueFunctionUIPipCollection>(ProcessUIPips);

			// Clearing first stops a repeated setup from stacking new children on top of the old
			// ones.
			container.DestroyAllChildren();
			UILayoutGroupData data = evaluateValue.Get<UILayoutGroupData>(context);
			// Passes the child list and this element's context to the registered renderers.
			itemRenderers.Run(data.children, context);
		}

		private void ProcessUIHeader(EvaluateValue evaluateValue, Context context)
		{
			TextElement.Create(container, evaluateValue, context, "UI/Windows/WindowCastbox/SpellNameLabel");
		}

		private void ProcessUIDescriptiveHeader(EvaluateValue evaluateValue, Context context)
		{
			DescriptiveHeaderElement.Create(container, evaluateValue, context, "UI/SpellTooltip/DescriptiveHeader");
		}

		private void ProcessUIBox(EvaluateValue evaluateValue, Context context)
		{
			// A nested box comes back into this class with the box prefab, so its own children are
			// laid out the same way.
			Create(container, evaluateValue, context, "UI/SpellTooltip/BoxElement");
		}

		private void ProcessUIRow(EvaluateValue evaluateValue, Context context)
		{
			Create(container, evaluateValue, context, "UI/SpellTooltip/RowElement");
		}

		private void ProcessUIText(EvaluateValue evaluateValue, Context context)
		{
			TextElement.Create(container, evaluateValue, context, "UI/Windows/WindowCastbox/CastboxText");
		}

		private void ProcessUIAP(EvaluateValue evaluateValue, Context context)
		{
			TextElement.Create(container, evaluateValue, context, "UI/Windows/WindowCastbox/APCost");
		}

		private void ProcessUIAra(EvaluateValue evaluateValue, Context context)
		{
			TextElement.Create(container, evaluateValue, context, "UI/Windows/WindowCastbox/AraCost");
		}

		private void ProcessUISpacer(EvaluateValue evaluateValue, Context context)
		{
			SpacerElement.Create(container, evaluateValue, context);
		}

		private void ProcessUIDivider(EvaluateValue evaluateValue, Context context)
		{
			SimpleElement.Create(container, evaluateValue, context, "Combat/EnemyBuffDisplay/LineDivider");
		}

		/// <summary>
		/// The three bullet levels use the same TextElement and differ only in the text prefab they
		/// load.
		/// </summary>
		private void ProcessUIBullet(EvaluateValue evaluateValue, Context context)
		{
			TextElement.Create(container, evaluateValue, context, "UI/Windows/WindowCastbox/SpellStatText");
		}

		private void ProcessUISubBullet(EvaluateValue evaluateValue, Context context)
		{
			TextElement.Create(container, evaluateValue, context, "UI/Windows/WindowCastbox/SpellStatSubText");
		}

		private void ProcessUISubSubBullet(EvaluateValue evaluateValue, Context context)
		{
			TextElement.Create(container, evaluateValue, context, "UI/Windows/WindowCastbox/SpellStatSubSubText");
		}

		private void ProcessUISpellTargets(EvaluateValue evaluateValue, Context context)
		{
			CastboxBlockCastmap.Create(container, evaluateValue, context);
		}

		private void ProcessUIPips(EvaluateValue evaluateValue, Context context)
		{
			PipContainerElement.Create(container, evaluateValue, context, "Combat/EnemyBuffDisplay/EnemyMoralePipsTooltipVarient");
		}

		/// <summary>
		/// Instantiates the named prefab under parentTransform. It then runs Setup with the given
		/// value and context, so the returned instance already holds its rendered children.
		/// </summary>
		public static LayoutGroupElement Create(Transform parentTransform, EvaluateValue evaluateValue, Context context, string prefabName)
		{
			LayoutGroupElement instance = ResourceLoader.GetPrefabInstance<LayoutGroupElement>(parentTransform, prefabName);
			instance.Setup(evaluateValue, context);
			return instance;
		}
	}
}
