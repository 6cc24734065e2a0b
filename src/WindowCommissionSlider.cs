/*
 * Shows a slider for choosing how many times a commission recipe is ordered, and hands the count
 * back through a callback. ShowCommissionSliderWindow stores the recipe, the maximum and the
 * callback, then InitializeSlider counts the player's items for each needed tag, sets the slider
 * range and fills the labels. SliderValueUpdated refreshes the cost text. Confirming passes the
 * whole-number slider value to the callback and hides the panel.
 */
using System;
using System.Collections.Generic;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage
{
    public class WindowCommissionSlider : MonoBehaviour
    {
        public TMP_Text cost;
        public TMP_Text sliderName;

        public GameObject sliderGo;
        public Slider slider;
        
        /// <summary>
        /// Supplied anew by each ShowCommissionSliderWindow call. It is invoked only from
        /// ConfirmCommissionButtonPushed, and only for a value above zero.
        /// </summary>
        Action<int, CommissionRecipe> callback;

        int maxRecipes = 1;
        
        CommissionRecipe recipe;
        
        /// <summary>
        /// Rebuilt on every initialization, mapping each ingredient tag the recipe needs to how
        /// many matching items the player's inventory holds.
        /// </summary>
        private Dictionary<ItemTag, int> commissionIngredientItems;

        private void Awake() {
            // The panel starts hidden. Only ShowCommissionSliderWindow makes it visible.
            sliderGo.SetActive(false);
        }
        
        void InitializeSlider()
        {
            commissionIngredientItems =  new Dictionary<ItemTag, int>();

            if (slider == null) {
                CloseWindow();
                return;
            }
            
            foreach (var item in recipe.needs) {
                commissionIngredientItems.Add(item.Key, Game.Instance.player.inventory.GetItemsWithTag(item.Key).Count);
            }

            // A recipe with no entries in needs leaves the map empty, so the window closes instead
            // of offering a slider.
            if (commissionIngredientItems == null || commissionIngredientItems.Count <= 0) {
                CloseWindow();
                return;
            }
            
            // For example, maxRecipes 5 gives a range of 1 to 5, and maxRecipes 0 gives 0 to 0.
            // The confirm button then refuses the zero value.
            slider.minValue = maxRecipes <= 0 ? 0 : 1;
            slider.maxValue = maxRecipes <= 0 ? 0 : maxRecipes;

            sliderName.text = "Commission: " + recipe.produces.Key.GetName();
            SliderValueUpdated();
        }

        public void CancelButtonClicked() {
            CloseWindow();
        }
        
        void CloseWindow() {
            sliderGo.SetActive(false);
        }

        public void ConfirmCommissionButtonPushed() {
            // A zero value means nothing can be commissioned, so the panel stays open and the
            // callback is not called.
            if (slider.value <= 0) {
                return;
            }
            
            callback((int)slider.value, recipe);
            sliderGo.SetActive(false);
        }

        /// <summary>
        /// The fields must be assigned before InitializeSlider runs, because it reads recipe and
        /// maxRecipes.
        /// </summary>
        public void ShowCommissionSliderWindow(CommissionRecipe recipe, int maxRecipes, Action<int, CommissionRecipe> callback)
        {
            sliderGo.SetActive(true);
            this.callback = callback;
            this.recipe = recipe;
            this.maxRecipes = maxRecipes;
            InitializeSlider();
        }

        /// <summary>
        /// Returns early when no recipe has been set yet. For example, a recipe producing 3 items
        /// with the slider at 4 shows "Commissioned: 12".
        /// </summary>
        public void SliderValueUpdated() {
            if (recipe == null) {
                return;
            }
            
            string text = recipe.GetDescription(this.recipe.goldCostPerRecipe, (int)slider.value);
            cost.SetText($"{text}\n{recipe.produces.Key.GetName().Capitalize()} Commissioned: {recipe.produces.Value * slider.value}");
        }
    }
}
