/*
 * Shows a spell's castbox window in battle: its name, description and icon, an optional power
 * slider, and AP and ara costs that are recomputed whenever the power level changes.
 * InitializeInternal subscribes to the static Spell and Item use events and creates a spell
 * border, and OnCloseInternal undoes each of these. The two must stay paired, or the handlers
 * outlive the window. Using a different spell or any item closes the window.
 */
using System.Collections.Generic;
using System.IO;
using Archmage.CodeInjections.Combat;
using Archmage.Combat;
using Archmage.DataStructure;
using Archmage.GameSaveSystems;
using Archmage.VFX;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.UI
{
   public class WindowCastboxSpell : WindowCastboxBase<Spell>
   {
      public event System.Action<int> OnChangeSliderValue;
      private CameraVFXOverlay vfxInstance;
      protected override InstanceUsableInCombat GetDisplayInstance(Spell instance)
      {
         return new SpellInCombat(instance);
      }
      protected override void InitializeInternal(Spell setInstance)
      {
         spellName.text = setInstance.GetName();
         flavorText.text = setInstance.GetDescription();
         icon.sprite = SpriteCache.GetIcon(setInstance.template.GetIcon());

         // The slider block exists only when the template enables it for the owner context. It
         // starts at the spell's current power level and reports changes to UpdateSliderValue.
         if (setInstance.template.GetIsPowerSliderEnabled(setInstance.GetOwnerContext()))
         {
            Game.Instance.CheckTutorial(Tutorial.SpellPowerSlider);
            CastboxBlockPower.Create(blockContainer, setInstance.template.GetSchool(), setInstance.GetPowerLevel()).OnUpdate += UpdateSliderValue;
         }

         SpellCastingBorderManager.CreateSpellBorder(setInstance);

         Spell.Used += OnSpellUsed;
         Item.Used += OnItemUsed;
         Item.EquippedUsed += OnItemUsed;
      }

      private void OnSpellUsed(Spell spell)
      {
         // Using the displayed spell itself keeps the window open, while any other spell closes
         // it.
         if (spell != displayInstance)
         {
            Close();
         }
      }

      private void OnItemUsed(Item item)
      {
         Close();
      }

      private void UpdateSliderValue(int newPowerLevel)
      {
         // The level is set on the spell first, so the event listeners and the cost refresh both
         // read the new value.
         displayInstance.SetPowerLevel(newPowerLevel);
         OnChangeSliderValue?.Invoke(newPowerLevel);
         SetDataBasedOnStats();
      }

      protected override void SetDataBasedOnStatsInternal()
      {
         var context = displayInstance.GetOwnerContext();

         typeItemRenderers.Run(displayInstance.template.GetCastboxInfo(), context);


         int ara = displayInstance.GetAraAdjustment();
         int ap = displayInstance.GetAPAdjustment();

         araCost.text = ara.ToString();
         actionPointsCost.text = ap.ToString();
      }

      protected override void OnCloseInternal()
      {
         // Clearing the event drops every subscriber at once.
         OnChangeSliderValue = null;
         SpellCastingBorderManager.RemoveSpellBorder(displayInstance);
         Spell.Used -= OnSpellUsed;
         Item.Used -= OnItemUsed;
         Item.EquippedUsed -= OnItemUsed;
      }

      protected override void ShowHoverData()
      {
         // A fresh list is made on each call, and the created info block is recorded in it.
         showBlocksOnHover = new List<GameObject>();
         var context = displayInstance.GetOwnerContext();

         var castboxBlockInfo = CastboxBlockInfo.Create(blockContainer, displayInstance.template.GetCastboxInfoOnHover(), context);
         showBlocksOnHover.Add(castboxBlockInfo.gameObject);
      }

      public static WindowCastboxSpell Create(Spell spell)
      {
         var window = ResourceLoader.GetPrefabInstance<WindowCastboxSpell>(WindowContainer.Get(), "UI/Windows/WindowCastbox/WindowCastboxBattle");
         window.Initialize(spell);
         return window;
      }
   }
}
