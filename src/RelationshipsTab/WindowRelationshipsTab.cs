/*
 * Runs the relationships window for one focused character at a time. Initialize builds the filter
 * toggles and starts a stack of focused characters. SetUpForCurrentCharacter rebuilds everything
 * from the character on top: the header row, one row per relationship, the sort and filter passes,
 * the highlights and the history. Clicking a portrait in a row pushes that character and rebuilds;
 * Back pops and rebuilds. The sort button cycles through the sorting algorithms and reorders rows
 * by sibling index, while filter toggles flip flags on the shared Filter objects and rerun the
 * visibility pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.GameSaveSystems;
using Defiance;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.RelationshipsTab
{
    public class WindowRelationshipsTab : MonoBehaviour
    {
        [SerializeField, GetByTag("RelationshipContainer")] private Transform transformRelationshipContainer;
        [SerializeField, GetByTag("MainCharacterInfo")] private RelationshipCharacterContainer mainCharacterInfo;
        [SerializeField, GetByTag("ButtonSort")] private Button buttonSort;
        [SerializeField, GetByTag("ButtonSortIcon")] private Image buttonSortIcon;
        /// <summary>
        /// Shares the "ButtonSort" tag with buttonSort; its helpText follows the current sorting
        /// algorithm.
        /// </summary>
        [SerializeField, GetByTag("ButtonSort")] private HoverToolTip buttonSortTooltip;
        [SerializeField, GetByTag("ButtonFilter")] private Button buttonFilter;
        [SerializeField, GetByTag("FilterTemplate")] private Transform filterTemplate;
        [SerializeField, GetByTag("FilterOptionContainer")] private Transform filterOptionContainer;
        [SerializeField, GetByTag("BackButton")] private Button buttonBack;
        [SerializeField, GetByTag("HighlightsContainer")] private Transform highlightsContainer;
        [SerializeField, GetByTag("HistoryContainer")] private Transform historyContainer;

        /// <summary>
        /// List order is the sort button's cycle order; sortingAlgorithmId indexes this list and
        /// starts at 0, which is name ascending.
        /// </summary>
        [NonSerialized] private List<SortingAlgorithm> sortingAlgorithms = new()
        {
            new SortingAlgorithmByNameAsc(),
            new SortingAlgorithmByNameDesc(),
            new SortingAlgorithmByStrengthAsc(),
            new SortingAlgorithmByStrengthDesc(),
        };

        /// <summary>
        /// These Filter instances belong to the window and are never recreated, so their isEnabled
        /// flags persist across focus changes and are read by every visibility pass.
        /// </summary>
        [NonSerialized] private List<Filter> filters = new()
        {
            new FilterFamily(),
            new FilterCurrentTown(),
            new FilterBestFriends(),
            new FilterEnemies(),
        };
        [NonSerialized] private int sortingAlgorithmId;

        /// <summary>
        /// Rebuilt for every focused character in the order of character.relationships; sorting
        /// never reorders this list, only the row transforms.
        /// </summary>
        [NonSerialized] private List<RelationshipInfoContainer> relationshipInfo;
        /// <summary>
        /// Navigation history. The top is the character on display, and the bottom is the one
        /// passed to Initialize.
        /// </summary>
        [NonSerialized] private Stack<Character> focusedCharacters;

        private void Awake()
        {
            buttonSort.onClick.AddListener(OnClickButtonSort);
            buttonFilter.onClick.AddListener(OnClickButtonFilter);
            buttonBack.onClick.AddListener(OnClickBack);
        }

        public void Initialize(Character character)
        {
            // Clearing the container first lets Initialize run again without duplicating the
            // filter toggles.
            filterOptionContainer.DestroyAllChildren();

            foreach (var filter in filters)
            {
                var filterItem = RelationshipFilterItem.Create(filterOptionContainer, filter.name, filter.isEnabled);
                // Enable and Disable are subscribed before FilterRelationships, so the flag has
                // already changed when the visibility pass reads it.
                filterItem.OnTurnOn += filter.Enable;
                filterItem.OnTurnOn += FilterRelationships;
                filterItem.OnTurnOff += filter.Disable;
                filterItem.OnTurnOff += FilterRelationships;
            }

            focusedCharacters = new Stack<Character>();
            focusedCharacters.Push(character);
            SetUpForCurrentCharacter();
        }

        private void SetUpForCurrentCharacter()
        {
            var character = focusedCharacters.Peek();

            // The header row always shows the focused character's relationship with the player,
            // independent of the rows listed below.
            mainCharacterInfo.Initialize(character, Game.Instance.player);

            // Old rows are destroyed and relationshipInfo is replaced, so no entry still points at
            // a destroyed row.
            transformRelationshipContainer.DestroyAllChildren();
            relationshipInfo = new List<RelationshipInfoContainer>();
            foreach (var relationshipPoint in character.relationships)
            {
                // Each row describes another character relative to the focused one, and clicking
                // its portrait makes that character the focus.
                var panel = RelationshipCharacterContainer.Create(transformRelationshipContainer, relationshipPoint.Key, character);
                panel.characterPortrait.portraitImage.OnLeftClick += OnSelectCharacter;
                
                var info = new RelationshipInfoContainer();
                info.character = relationshipPoint.Key;
                info.relationship = panel.cachedRelationship;
                info.transform = panel.transform;
                relationshipInfo.Add(info);
            }

            // Sorting only moves rows and filtering only hides them, so the two passes do not undo
            // each other; both need the freshly built rows.
            SortRelationships();
            FilterRelationships();

            SetUpHighlights(character);
            SetUpHistory(character);
            // Back is shown only when more than one character is on the stack, which keeps
            // OnClickBack from leaving the stack empty for Peek.
            var isBackEnabled = focusedCharacters.Count > 1;
            buttonBack.gameObject.SetActive(isBackEnabled);
        }

        private void SetUpHighlights(Character character)
        {
            highlightsContainer.DestroyAllChildren();
            var age = character.GetAge().ToString();
            UIHighlightsContainer.Create(highlightsContainer, "Age", age);
        }

        private void SetUpHistory(Character character)
        {
            historyContainer.DestroyAllChildren();

            // Writes ten alternating date/event pairs labelled by index, from "Date 0"/"Event 0"
            // to "Date 9"/"Event 9".
            for (var i = 0; i < 10; i++)
            {
                UIHistoryDate.Create(historyContainer, $"Date {i}");
                UIHistoryEvent.Create(historyContainer, $"Event {i}");
            }
        }

        private void SortRelationships()
        {
            var sortingAlgorithm = sortingAlgorithms[sortingAlgorithmId];
            buttonSortIcon.sprite = SpriteCache.GetImage(sortingAlgorithm.icon);
            buttonSortTooltip.helpText = sortingAlgorithm.tooltip;
            Messenger.Broadcast(Events.UpdateTooltip);
            // Apply returns a new ordered sequence, and this local copy shadows the field, which
            // keeps its build order.
            var relationshipInfo = sortingAlgorithm.Apply(this.relationshipInfo).ToList();

            // Moving each row to the end in sorted order leaves the children in that order: for a
            // sorted C, A, B, C goes last, then A after it, then B, giving C, A, B. Hidden rows
            // move too, so they already sit in sorted position when a filter shows them again.
            for (var i = 0; i < relationshipInfo.Count; i++)
            {
                relationshipInfo[i].transform.SetAsLastSibling();
            }
        }

        private void FilterRelationships()
        {
            // A row stays visible only if every enabled filter allows it against the focused
            // character on top of the stack; the first refusal ends the check. With Family and
            // Enemies both on, only family members who are enemies remain.
            for (var i = 0; i < relationshipInfo.Count; i++)
            {
                var info = relationshipInfo[i];
                var allowed = true;

                foreach (var filter in filters)
                {
                    if (!filter.IsCharacterAllowed(focusedCharacters.Peek(), info.character))
                    {
                        allowed = false;
                        break;
                    }
                }

                info.transform.gameObject.SetActive(allowed);
            }
        }

        private void OnClickButtonFilter()
        {
            // The filter button only shows or hides the options panel; filter flags change through
            // the toggles inside it.
            var isActive = filterTemplate.gameObject.activeSelf;
            filterTemplate.gameObject.SetActive(!isActive);
        }

        private void OnSelectCharacter(Character character)
        {
            focusedCharacters.Push(character);
            SetUpForCurrentCharacter();
        }

        private void OnClickBack()
        {
            // Relies on the back button being hidden when only one character is on the stack, so
            // at least one character remains after the pop.
            focusedCharacters.Pop();
            SetUpForCurrentCharacter();
        }

        private void OnClickButtonSort()
        {
            // Wraps after the last algorithm: with four entries, an id of 3 becomes 4, which
            // resets to 0.
            sortingAlgorithmId++;
            if (sortingAlgorithmId >= sortingAlgorithms.Count)
            {
                sortingAlgorithmId = 0;
            }

            SortRelationships();
        }

        public static WindowRelationshipsTab Create(Transform parentTransform, Character character)
        {
            var panel = ResourceLoader.GetPrefabInstance<WindowRelationshipsTab>(parentTransform, "UI/RelationshipsPanel/Relationships Panel New");
            panel.Initialize(character);
            return panel;
        }
    }
}
