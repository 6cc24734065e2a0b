/*
 * Lists subject nouns as buttons in a window that filters them by category and search text, sorts
 * them, and reports the one picked. Create instantiates the prefab and calls Initialize, which
 * wires the buttons, gathers what active quests involve and renders once; Start then hooks the
 * search field. Each change of category, sort order or search text rebuilds the list through
 * Render: make buttons, hide those failing the filters, then reorder with quest-related subjects
 * first. Category and sort choice are static and persist between windows, while search text does
 * not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.GameSaveSystems;
using Archmage.NPCs;
using Archmage.UI.SubjectPanel;
using Defiance;
using QFSW.QC;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage.UI.SubjectPanel {
  public class WindowSubjectPanel : MonoBehaviour {
    [Header("Subject Icons")]
    public Sprite iconCategoryPerson;

    public Sprite iconCategoryPlace;
    public Sprite iconCategoryItems;
    public Sprite iconCategoryInterests;
    public Sprite iconCategoryHistory;
    public Sprite iconCategoryServices;
    public Sprite iconCategoryCalendar;
    public Sprite iconCategoryCreatures;

    [Header("Button References")]
    [SerializeField][GetByTag("Close Button")]
    protected Button closeButton;

    [SerializeField][GetByTag("CategoryAll")]
    protected InputButtonCategory buttonCategoryAll;

    [SerializeField][GetByTag("CategoryPerson")]
    protected InputButtonCategory buttonCategoryPerson;

    [SerializeField][GetByTag("CategoryPlace")]
    protected InputButtonCategory buttonCategoryPlace;

    [SerializeField][GetByTag("CategoryItems")]
    protected InputButtonCategory buttonCategoryItems;

    [SerializeField][GetByTag("CategoryInterests")]
    protected InputButtonCategory buttonCategoryInterests;

    [SerializeField][GetByTag("CategoryHistory")]
    protected InputButtonCategory buttonCategoryHistory;

    [SerializeField][GetByTag("CategoryServices")]
    protected InputButtonCategory buttonCategoryServices;

    [SerializeField][GetByTag("CategoryCalendar")]
    protected InputButtonCategory buttonCategoryCalendar;

    [SerializeField][GetByTag("CategoryCreatures")]
    protected InputButtonCategory buttonCategoryCreatures;

    [SerializeField][GetByTag("Sort")] protected InputButtonSort buttonSort;
    [SerializeField][GetByTag("Content")] protected Transform containerSubjects;
    [SerializeField][GetByTag("SearchText")] protected TMPro.TMP_InputField searchText;
    /// <summary>
    /// The search text is per instance, so each new window starts unfiltered. It is compared on
    /// every change so that identical input does not trigger a rebuild.
    /// </summary>
    private string cacheSearchString = string.Empty;

    /// <summary>
    /// Holds the buttons from the latest Render. They are rebuilt from scratch each time, and
    /// hiding and sorting act only on this list.
    /// </summary>
    protected List<InputButtonSubjectNoun> allButtons;

    protected List<SubjectNoun> subjectNouns;

    public event System.Action<PayloadOnSelectSubject> OnSelect;

    public struct PayloadOnSelectSubject {
      public SubjectNoun subjectNoun;


      public PayloadOnSelectSubject(SubjectNoun subjectNoun) {
        this.subjectNoun = subjectNoun;
      }
    }

    public event System.Action OnClose;

    /// <summary>
    /// These are static, so the last chosen category and sort order are shared by every instance
    /// and kept after a window closes. Initialize hands the sort state back to the sort button.
    /// </summary>
    private static SubjectCategory cacheSubjectCategory = 0;
    private static SortState cacheSortState;

    // A unioned list of all objects involved in active quests. E.g. NPCs with WantsToMeetPlayerFact, target NPCs,
    // items the player needs for a crafting quest, etc.
    private HashSet<object> questRelatedObjects;

    // A version of questRelatedObjects that doesn't store references to the objects but the string name.
    // The WindowContext needs this because currently you can complete a quest that requires you to meet X, but
    // then if you actually meet X to test them, it won't count towards that quest/won't mark their name yellow.
    private HashSet<string> questRelatedObjectNames;

    /// <summary>
    /// Must run before the window is used, because it subscribes the handlers and sets
    /// subjectNouns, which Render reads.
    /// </summary>
    public void Initialize(List<SubjectNoun> subjectNouns) {
      // Close Button
      closeButton.onClick.AddListener(Close);

      // Category Buttons
      buttonCategoryAll.OnButtonClick         += OnCategoryButtonClick;
      buttonCategoryPerson.OnButtonClick      += OnCategoryButtonClick;
      buttonCategoryPlace.OnButtonClick       += OnCategoryButtonClick;
      buttonCategoryItems.OnButtonClick       += OnCategoryButtonClick;
      buttonCategoryInterests.OnButtonClick   += OnCategoryButtonClick;
      buttonCategoryHistory.OnButtonClick     += OnCategoryButtonClick;
      buttonCategoryServices.OnButtonClick    += OnCategoryButtonClick;
      buttonCategoryCalendar.OnButtonClick    += OnCategoryButtonClick;
      buttonCategoryCreatures.OnButtonClick   += OnCategoryButtonClick;

      // Sort buttons
      buttonSort.OnButtonClick                += OnSortButtonClick;
      buttonSort.Initialize(cacheSortState);

      this.subjectNouns = subjectNouns;

      // The quest sets are built before Render because Sort reads both of them.
      InitializeQuestRelatedHelpers();
      Render();

    }

    /// <summary>
    /// Gathers what active quests involve: the involved NPCs, their hometowns, building instances
    /// of their workplaces, item names from the quest item types, and creature type names. Items
    /// and creatures are stored as strings, so the comparer matches them by name, while NPCs, towns
    /// and buildings are stored as the objects themselves.
    /// </summary>
    private void InitializeQuestRelatedHelpers() {
        var activeQuests = QuestSystem.Instance.activeQuests;
        var characters = activeQuests.SelectMany(q => q.GetCurrentInvolvedNPCs().Item2).Distinct().ToList();
        var towns = characters.Where(c => c.Has(Facts.hometown)).Select(c => c.Hometown).Distinct().ToList();
        var buildings =
            characters.Where(c => c.Has(Facts.job)).Select(c => c.Job.workplace).Distinct()
            .Where(b => b != null).Select(b => Building.GetBuildingInstance(b.buildingType, true)).ToList();
        // Each quest item type is instantiated through its parameterless constructor only to read
        // its name. Types that don't yield an Item give null and are dropped.
        var itemNames = activeQuests.SelectMany(QuestSystem.GetQuestRelatedItemTypes)
                                    .Select(t => (Activator.CreateInstance(t) as Item)?.name).Where(s => s != null).ToList();
        // Vagrant, Bandit
        var creatureNames = activeQuests.SelectMany(QuestSystem.GetQuestRelatedCreatures).Select(r => Race.GenerateByType(r)?.type.ToString()).Where(r => r.IsContent()).ToList();

        questRelatedObjects = new HashSet<object>(characters);
        questRelatedObjects.UnionWith(towns);
        questRelatedObjects.UnionWith(buildings);
        questRelatedObjects.UnionWith(itemNames);
        questRelatedObjects.UnionWith(creatureNames);

        // Mirrors the object set as display text, so Sort can match buttons by subject name.
        // Buildings contribute their type name.
        questRelatedObjectNames = new HashSet<string>(characters.Select(x => x.FullName));
        questRelatedObjectNames.UnionWith(towns.Select(l => l.name));
        questRelatedObjectNames.UnionWith(buildings.Select(l => l.buildingType.ToString()));
        questRelatedObjectNames.UnionWith(itemNames);
        // For the WindowContext to display Vagrant, Bandit as Vagrants, Bandits as well.
        questRelatedObjectNames.UnionWith(creatureNames);
        questRelatedObjectNames.UnionWith(creatureNames.Select(x => x.Pluralize()));
    }

    public void Start() {
      searchText.onValueChanged.AddListener(OnSearchStringChanged);
    }

    /// <summary>
    /// Order matters here: filtering and sorting both work on the buttons that
    /// GenerateSubjectButtons has just made.
    /// </summary>
    private void Render() {
      GenerateSubjectButtons();
      HideIrrelevantSubjects();
      SortSubjects();
    }

    private void GenerateSubjectButtons() {
      allButtons = new List<InputButtonSubjectNoun>();
      // Old buttons are destroyed, so nothing from a previous render carries over, including its
      // quest highlight.
      containerSubjects.DestroyAllChildren();

      foreach (var subject in subjectNouns) {
        // A subject that throws while being given its icon, named or created is logged and
        // skipped, so one bad entry does not empty the whole list.
        try {
          var icon = GetSpriteForCategory(subject.subjectCategory);
          var name = UISubjectNoun.GetSubjectName(subject);
          // The underline goes only into the button text. Filtering and quest matching reread the
          // plain subject name, so the tags never affect them.
          if (cacheSearchString.IsContent()) {
            name = GetUnderlinedText(name);
          }

          var button     = InputButtonSubjectNoun.Create(containerSubjects.transform, subject, icon, name);
          button.OnButtonClick += OnNounButtonClick;
          allButtons.Add(button);
        } catch (Exception e) {
          DLogger.Error(923, ""+e, ErrorSeverity.Low, ProcessTag.UI);
        }
      }
    }

    /// <summary>
    /// Buttons are hidden rather than left out, so every created button still gets sorted.
    /// </summary>
    private void HideIrrelevantSubjects() {
      foreach (var subject in allButtons) {
        var isVisible = IsRelevant(subject.subjectNoun);
        subject.gameObject.SetActive(isVisible);
      }
    }

    private void SortSubjects() {
      Sort(cacheSortState);
    }

    private bool IsRelevant(SubjectNoun subject) {
      return MatchesCategory(subject.subjectCategory) && MatchesSearchString(UISubjectNoun.GetSubjectName(subject));
    }

    /// <summary>
    /// SubjectCategory.None works as the show-all filter.
    /// </summary>
    private bool MatchesCategory(SubjectCategory category) {
      if (cacheSubjectCategory == SubjectCategory.None) return true;
      // We displayed rival characters to the player before as SubjectCategory.Rival, but considered rivals are
      // for now just normal NPCs with a bit of special interactions, it now also groups rivals into the Person category.
      if (category is SubjectCategory.Rival) category = SubjectCategory.Person;
      return category == cacheSubjectCategory;
    }

    /// <summary>
    /// Uses smart case: a search containing any upper-case letter is matched case-sensitively,
    /// while an all lower-case search ignores case. For example, "bob" matches "Bob Smith", but
    /// "Bob" does not match "bobby".
    /// </summary>
    private bool MatchesSearchString(string subjectName) {
      if (cacheSearchString.IsEmpty()) return true;
      var first  = cacheSearchString != cacheSearchString.ToLower() ? subjectName : subjectName.ToLower();
      var second = cacheSearchString != cacheSearchString.ToLower() ? cacheSearchString : cacheSearchString.ToLower(); 
      return first.Contains(second);
    }

    /// <summary>
    /// Wraps the first case-insensitive match in underline tags. Searching "ob" in "Bob Smith"
    /// finds index 1 and gives "B&lt;u&gt;ob&lt;/u&gt; Smith". With no match, the text is returned
    /// unchanged.
    /// </summary>
    private string GetUnderlinedText(string text) {
      var index = text.IndexOf(cacheSearchString, StringComparison.OrdinalIgnoreCase);
      var firstIndexAfter = index + cacheSearchString.Length;
      if (index != -1) {
        var before = text.Substring(0, index);
        var match = text.Substring(index, cacheSearchString.Length);
        var after = text.Substring(firstIndexAfter);
        text = $"{before}<u>{match}</u>{after}";
      }

      return text;
    }

    private void OnNounButtonClick(InputButtonSubjectNoun.PayloadOnButtonClick payloadOnButtonClick) {
      // OnSelect is raised before Close, so subscribers see the selection before OnClose fires.
      var payload = new PayloadOnSelectSubject(payloadOnButtonClick.subjectNoun);

      OnSelect?.Invoke(payload);
      Close();
    }


    private void OnSearchStringChanged(string searchString) {
      if (cacheSearchString == searchString) return;

      cacheSearchString = searchString;
      Render();
    }

    private void OnCategoryButtonClick(InputButtonCategory.PayloadOnButtonClick payloadOnButtonClick) {
      // Clicking the active category again does nothing; any other category rebuilds the whole
      // list.
      if (cacheSubjectCategory == payloadOnButtonClick.subjectCategory) return;

      cacheSubjectCategory = payloadOnButtonClick.subjectCategory;
      Render();
    }

    private void OnSortButtonClick(InputButtonSort.PayloadOnButtonClick payloadOnButtonClick) {
      if (cacheSortState == payloadOnButtonClick.sortState) return;

      cacheSortState = payloadOnButtonClick.sortState;
      Render();
    }

    private void Sort(SortState sortState) {
        // A new comparer is made for each sort, so its relevance cache lasts only for this sort.
        // Buttons are then moved to the front from last to first, so the first sorted button ends
        // at sibling index 0. For A, B, C, C moves first, then B in front of it, then A, leaving
        // A, B, C. Hidden buttons are reordered too.
        var sorted = allButtons.OrderBy(x => x.subjectNoun, new SubjectNounCompare(sortState, questRelatedObjects)).ToList();

        for (var i = sorted.Count - 1; i >= 0; --i) {
            sorted[i].transform.SetSiblingIndex(0);
        }
        
        foreach (var s in sorted.Where(x => questRelatedObjectNames.Contains(UISubjectNoun.GetSubjectName(x.subjectNoun))))
        {
            // We can't easily make an "is active quest target" flag for NPCs/Characters in the WindowSubjectPanel
            // list, so we just display the spelled out name if it matches the bold name of anyone/anything involved
            // in a quest, which is the same way the Context windows mark the involved names.
            s.HighlightTextAsQuestRelevant();
        }

        cacheSortState = sortState;
    }

    public void Close() {
      OnClose?.Invoke();
      Destroy(gameObject);
    }

    /// <summary>
    /// Puts quest-relevant subjects ahead of the rest. Ties are broken by name when the sort is
    /// Alphabetical, and otherwise by acquired.
    /// </summary>
    private class SubjectNounCompare : IComparer<SubjectNoun> {
        private SortState sortState;
        private HashSet<object> questRelatedObjects;
        private Dictionary<SubjectNoun, int> subjectToQuestRelevance = new ();

        public SubjectNounCompare(SortState sortState, HashSet<object> questRelatedObjects) {
            this.sortState = sortState;
            this.questRelatedObjects = questRelatedObjects;
        }

        public int Compare(SubjectNoun x, SubjectNoun y) {
            var firstQI = 0;
            var secondQI = 0;

            // Relevance is 1 or 0 and is cached per subject, so each subject is resolved at most
            // once during a sort.
            if (!subjectToQuestRelevance.TryGetValue(x!, out firstQI)) {
                firstQI = CalculateAndCacheQuestRelevance(x);
            }
            
            if (!subjectToQuestRelevance.TryGetValue(y!, out secondQI)) {
                secondQI = CalculateAndCacheQuestRelevance(y);
            }

            // If x is relevant and y is not, this is 0 - 1 = -1, so x sorts first. If both have
            // the same relevance, the result is 0 and the next rule decides.
            var qr = secondQI - firstQI;
            if (qr != 0) return qr;

            if (sortState == SortState.Alphabetical) return string.Compare(UISubjectNoun.GetSubjectName(x), UISubjectNoun.GetSubjectName(y));
            // Any sort state other than Alphabetical compares y's acquired to x's, so larger
            // values come first. When y.acquired is null, the pair counts as equal.
            return y.acquired?.CompareTo(x.acquired) ?? 0;
        }

        /// <summary>
        /// Resolves the subject to the same kind of value stored in questRelatedObjects: a
        /// character, a location, a building instance, or the plain string for items and creatures.
        /// Categories not listed give null.
        /// </summary>
        private int CalculateAndCacheQuestRelevance(SubjectNoun x) {
            object subjectObject = x.subjectCategory switch {
                SubjectCategory.Person => Characters.GetByIdOrFullName(x.subjectId, x.subjectName),
                SubjectCategory.Place => Game.Instance.world.GetLocationFromName(x.subjectName),
                SubjectCategory.Services => Building.GetBuildingInstance(x.subjectName.ToEnum<BuildingType>(),true),
                SubjectCategory.Items => x.subjectName,
                SubjectCategory.Creatures => Race.GenerateByType(x.subjectName)?.type.ToString(),
                _ => null
            };
            var questImportance = questRelatedObjects.Contains(subjectObject) ? 1 : 0;
            // Add throws on a repeated key; the TryGetValue checks in Compare keep a subject from
            // being added twice.
            subjectToQuestRelevance.Add(x, questImportance);
            return questImportance;
        }
    }

    private Sprite GetSpriteForCategory(SubjectCategory category) {
      // Categories not listed, None among them, throw here. GenerateSubjectButtons catches the
      // exception and skips that subject.
      return category switch {
        SubjectCategory.Person    => iconCategoryPerson,
        SubjectCategory.Rival     => iconCategoryPerson,
        SubjectCategory.Place     => iconCategoryPlace,
        SubjectCategory.Items     => iconCategoryItems,
        SubjectCategory.Interests => iconCategoryInterests,
        SubjectCategory.History   => iconCategoryHistory,
        SubjectCategory.Services  => iconCategoryServices,
        SubjectCategory.Calendar  => iconCategoryCalendar,
        SubjectCategory.Creatures => iconCategoryCreatures,
        _                         => throw new ArgumentOutOfRangeException(nameof(category), category, null)
      };
    }

    public static WindowSubjectPanel Create(List<SubjectNoun> subjectNouns) {
      // Instantiates the panel under the window container and initializes it at once, so the
      // returned panel already shows its list.
      var windowSubjectPanel = ResourceLoader.GetPrefabInstance<WindowSubjectPanel>(WindowContainer.Get(), "UI/Windows/WindowSubjectPanel");
      windowSubjectPanel.Initialize(subjectNouns);

      return windowSubjectPanel;
    }
  }
}
