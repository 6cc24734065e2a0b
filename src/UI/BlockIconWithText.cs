/*
 * Provides a clickable block that shows an icon, a label and an optional hover tooltip, and
 * reports an integer id when confirmed. Create instantiates the prefab and then runs Initialize.
 * Awake has already wired the button to raise OnConfirm with the stored id. Highlight and
 * Dehighlight switch the highlight group's alpha between 1 and 0.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using QFSW.QC;
using Archmage.GameSaveSystems;
using Defiance;

namespace Archmage.UI
{
	public class BlockIconWithText : MonoBehaviour
	{
		/// <summary>
		/// These references are filled by the GetByTag attribute or the serialized prefab. Awake
		/// and Initialize use them without null checks.
		/// </summary>
		[GetByTag("Image")][SerializeField]Image image = null;
		[GetByTag("Text")][SerializeField]TMP_Text tmpText = null;
		[GetByTag("Button")][SerializeField]Button button = null;
		[GetByTag("Highlight")][SerializeField]CanvasGroup highlight = null;
		[GetByTag("HoverToolTip")][SerializeField]HoverToolTip hoverToolTip = null;

		/// <summary>
		/// The caller-supplied identifier reported through OnConfirm. It has no meaning inside this
		/// class.
		/// </summary>
		int id;
		public event Action<int> OnConfirm;

		void Awake()
		{
			// Awake runs during prefab instantiation, before Initialize sets the id. Clicks always
			// report the id current at the time of the click.
			button.onClick.AddListener(OnInputConfirm);
		}

		void Initialize(string imagePath, string text, int id, Func<string> tooltipText) {
			Sprite sprite = SpriteCache.GetIcon(imagePath, null);
			image.sprite = sprite;

			tmpText.text = text;
			this.id = id;

			// Every block starts unhighlighted, whatever state the prefab was saved in.
			highlight.alpha = 0f;

			// A null callback disables the tooltip component outright. Otherwise the callback is
			// stored and yields the tooltip text.
			if (tooltipText == null)
			{
				hoverToolTip.enabled = false;
			} else
			{ 
				hoverToolTip.helpTextCallback = tooltipText;
			}
		}

		void OnInputConfirm() {
			OnConfirm?.Invoke(id);
		}

		public void Dehighlight()
		{
			highlight.alpha = 0f;
		}

		public void Highlight()
		{
			highlight.alpha = 1f;
		}

		/// <summary>
		/// The instance is parented to parentTransform and initialized before it is returned.
		/// Callers get a ready block and only need to subscribe to OnConfirm.
		/// </summary>
		public static BlockIconWithText Create(Transform parentTransform, string imagePath, string text, int id, Func<string> tooltipText) {
			BlockIconWithText instance = ResourceLoader.GetPrefabInstance<BlockIconWithText>(parentTransform, "UI/BlockIconWithText");
			instance.Initialize(imagePath, text, id, tooltipText);
			return instance;
		}
	}
}
