/*
 * Provides screen transitions, a dice console command, per-entity stats with experience and
 * buff-adjusted totals, a JSON-saved registry of those stat holders, and quest console commands.
 * TransitionManager looks up a prefab path by name and creates the transition. It keeps that
 * instance in currentTransition while the in-phase plays, so Skip can complete it. StatsManager
 * creates its dictionaries on first use, before any read or write. Its totals add a sub-stat's
 * primary stat, the raw value, and buff flat and percent adjustments. StatsManagers keeps one
 * static instance; Load rebuilds its id lookup and highest id from the deserialized list, so
 * lookups by id work only after Load.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Archmage.BuffSystem;
using Defiance;
using Defiance.SaveSystem;
using DG.Tweening;
using QFSW.QC;
using UnityEngine;

namespace Archmage.UI.Transition
{
	/// <summary>
	/// Fades the canvas group to opaque, changes panel visibility while the screen is covered, then
	/// fades back to transparent.
	/// </summary>
	public class TransitionFadeInOutWithPanel : TransitionBase
	{
		[GetByTag("CanvasGroup"), SerializeField] private CanvasGroup canvasGroup;
		[GetByTag("Panel"), SerializeField] private GameObject panel;

		/// <summary>
		/// Holds only the in-phase tweens: index 0 is the fade to opaque and index 1 the fade back.
		/// Out-phase tweens are not stored, so Skip cannot reach them.
		/// </summary>
		private List<Tweener> tweens = new ( );

		private const Ease easeType = Ease.OutCubic;

		/// <summary>
		/// Starts hidden: fully transparent with the panel inactive.
		/// </summary>
		private void Awake ( )
		{
			this.canvasGroup.alpha = 0.0f;
			this.panel.SetActive(false);
		}

		/// <summary>
		/// The panel is activated only after the first tween finishes, so it appears behind a fully
		/// opaque canvas. The second tween is added only then, so during the first fade the list
		/// has one entry, which Skip checks for.
		/// </summary>
		protected override async Task TransitionInInternal ( )
		{
			this.tweens.Clear( );
			this.tweens.Add(CreateFirstTween( ));

			await this.tweens[0].AsyncWaitForCompletion( );
			this.panel.SetActive(true);

			this.tweens.Add(CreateSecondTween( ));

			await this.tweens[1].AsyncWaitForCompletion( );
		}

		private Tweener CreateFirstTween ( )
		=>	this.canvasGroup.DOFade( 1.0f, 0.5f )
			.SetEase( easeType );

		private Tweener CreateSecondTween ( )
		=>	this.canvasGroup.DOFade( 0.0f, 0.5f )
			.SetEase( easeType );

		/// <summary>
		/// When skipped during the first fade, Count is 1, so the second tween is created here.
		/// Completing both leaves the canvas at alpha 0 with the panel showing. With an empty list,
		/// only the panel is activated.
		/// </summary>
		public override void TransitionInSkip ( )
		{
			this.panel.SetActive( true );
			if( this.tweens.Count == 1 )
				this.tweens.Add(CreateSecondTween( ));

			foreach( Tweener t in this.tweens )
				if (!t.IsComplete( ))
					t.Complete( );
		}

		/// <summary>
		/// Mirrors the in-phase: the panel is hidden while the canvas is fully opaque, then the
		/// canvas fades back out.
		/// </summary>
		protected override async Task TransitionOutInternal ( )
		{
			await this.canvasGroup.DOFade( 1.0f, 0.5f ).SetEase(easeType).AsyncWaitForCompletion( );
			this.panel.SetActive(false);
			await this.canvasGroup.DOFade( 0.0f, 0.5f ).SetEase(easeType).AsyncWaitForCompletion( );
		}
	}
}

namespace Archmage.UI.Transition
{
	using Archmage.GameSaveSystems;
	using QFSW.QC;

	[CommandPrefix( "" )]
	public static class TransitionManager
	{
		#region Methods
		/// <summary>
		/// An unknown name logs an error and returns null. DontDestroyOnLoad keeps the instance
		/// alive if a scene loads while it plays. currentTransition is set only while TransitionIn
		/// runs, and the caller must call TransitionOut on the returned instance.
		/// </summary>
		public static async Task<TransitionBase?> StartTransition ( string name )
		{
			availableTransitions.TryGetValue(name, out string? path);

			if( path is null )
			{
				DLogger.Error($"No transition of name \"{name}\" found.");
				return null;
			}

			TransitionBase transitionInstance
				= ResourceLoader.GetPrefabInstance<TransitionBase>(null, path);

			UnityEngine.Object.DontDestroyOnLoad(transitionInstance);
			currentTransition = transitionInstance;
			await transitionInstance.TransitionIn( );
			currentTransition = null;

			return transitionInstance;
		}

		/// <summary>
		/// As async void it cannot be awaited by callers. With the default, the out-phase starts
		/// 2000 ms after the in-phase completes.
		/// </summary>
		public static async void RunTransitionAndForget (
			string name
		,	int waitForMs = 2000
		)
		{
			TransitionBase? transition = await StartTransition( name );
			await Task.Delay( waitForMs );
			await transition!.TransitionOut(  );
		}

		/// <summary>
		/// Does nothing unless an in-phase is currently running.
		/// </summary>
		public static void Skip ( )
		{
			if( currentTransition != null )
				currentTransition.TransitionInSkip( );
		}
		#endregion


		#region Variables
		private static TransitionBase? currentTransition = null;
		/// <summary>
		/// True only between the start and end of a TransitionIn started by StartTransition.
		/// </summary>
		public static bool InProgress => currentTransition != null;

		/// <summary>
		/// Maps transition names to resource paths passed to ResourceLoader.GetPrefabInstance.
		/// </summary>
		private static Dictionary<string, string> availableTransitions = new ( ) {
			{ Transition.FadeInOutBlack, "UI/Transitions/TransitionFadeInOutBlack" },
			{ Transition.FadeInOutInn, "UI/Transitions/TransitionFadeInOutPanelInnRoom" },
			{ Transition.FadeInOutStables, "UI/Transitions/TransitionFadeInOutPanelStables" },
			{ Transition.FadeInOutHealer, "UI/Transitions/TransitionFadeInOutPanelHealer" }
		};
		#endregion
	}
}

namespace Archmage.Dice
{
	[CommandPrefix ( "Dice." )]
	public static class DeveloperTools
	{
		/// <summary>
		/// Exposed in the console as Dice.Roll because of the class prefix. It broadcasts ThrowDie
		/// with a null callback.
		/// </summary>
		[Command]
		public static void Roll ( )
		{
			Messenger<Action<int>>.Broadcast( Events.ThrowDie, null! );
		}
	}
}

namespace Archmage.Stats
{
	/// <summary>
	/// For level-ups, oldValue and newValue hold the levels before and after.
	/// </summary>
	public struct PayloadStatIntUpdated
	{
		#region Data
		public Stat stat;
		public int oldValue;
		public int newValue;
		#endregion

		#region Methods
		public PayloadStatIntUpdated (
			Stat stat
		,	int oldValue
		,	int newValue
		)
		{
			this.stat = stat;
			this.oldValue = oldValue;
			this.newValue = newValue;
		}
		#endregion
	}

	[System.Serializable]
	public class StatsManager
	{
		#region Caching
		/// <summary>
		/// Key under which StatsManagers registers this holder.
		/// </summary>
		[SerializeField] public int id;
		#endregion

		#region Events
		public event Action<PayloadStatIntUpdated> OnRawStatIntUpdated = null!;
		public event Action<PayloadStatIntUpdated> OnRawStatIntLeveledUp = null!;
		#endregion


		#region Methods
		/// <summary>
		/// Returns a copy of the stats initialized so far. Any stat that was read once appears
		/// here, because reads create default entries.
		/// </summary>
		public List<Stat> Keys {
			get {
				// Do not remove this check!! statInts *MUST* exist
				if( this.statInts == null )
					this.statInts = new ( );

				return this.statInts.Keys.ToList( );
			}
		}

		/// <summary>
		/// Returns 0 for None or Any. Buffs apply only when a list is passed; with null, even this
		/// holder's own buffs are ignored. A sub-stat first adds the full total of its primary
		/// stat, passing the same list. The primary maps to itself, so recursion stops after one
		/// level. Entries keyed Any therefore count at both levels.
		/// </summary>
		public float GetTotalStatValue (
			Stat stat
		,	List<BuffManager>? additionalBuffManagers = null
		)
		{
			if( stat == Stat.None || stat == Stat.Any )
			{
				DLogger.Error(400 + 35, $"Tried to get stat value of {stat}. Returning 0.", ProcessTag.Stats);
				return 0;
			}

			List<BuffManager> buffManagersToProcess = new ( );
			if( additionalBuffManagers != null )
			{
				// Own buffs are included only when the non-serialized buffManager is already
				// resolved, so after loading they are skipped until GetBuffManager is called.
				if( HasBuffManager( ) )
				{
					BuffManager skillManager = GetBuffManager( );
					if(!additionalBuffManagers.Contains(skillManager))
						buffManagersToProcess.Add( skillManager );
				}
				
				buffManagersToProcess.AddRange( additionalBuffManagers );
			}


			List<Buff> buffsToProcess = new ( );
			foreach( BuffManager bm in buffManagersToProcess )
				buffsToProcess
					.AddRange(bm.GetUpdateAllActiveBuffs( ));

			InitializeStatInt( stat );

			float statValue = 0;

			Stat statPrimary = GetPrimaryStat( stat );

			if(
				statPrimary != Stat.None
			&&	statPrimary != stat
			)
				statValue += GetTotalStatValue( statPrimary, additionalBuffManagers );

			statValue += GetRawStatValue( stat );

			int flatModifier = 0;
			int percentModifier = 0;

			foreach( Buff b in buffsToProcess )
			{
				// Each adjustment is truncated to int before summing. Entries of 2.9 and 1.5 give
				// a flat modifier of 3, not 4.
				foreach(KeyValuePair<Stat, float> pair in b.skillAdjustments)
					if(
						pair.Key == stat
					||	pair.Key == Stat.Any
					)
						flatModifier += (int)pair.Value;

				foreach(KeyValuePair<Stat, float> pair in b.skillPercentageAdjustments)
					if(
						pair.Key == stat
					||	pair.Key == Stat.Any
					)
						percentModifier += (int)pair.Value;
			}

			statValue += flatModifier;
			// The summed percent changes the 100 base. Entries of +10 and -5 give a factor built
			// from 105.
			float percentage = statValue * (100 + percentModifier).ToPercent();
			// Clamped as an int, then widened back to float by the return type.
			return ClampStatInt( stat, (int)percentage );
		}

		/// <summary>
		/// Unbuffed stored value. Reading creates the default entry, which changes Keys.
		/// </summary>
		public float GetRawStatValue ( Stat stat )
		{
			InitializeStatInt( stat );
			return this.statInts[stat];
		}

		/// <summary>
		/// Builds a new dictionary, inserting entries from highest to lowest value. statInts itself
		/// is left unchanged.
		/// </summary>
		public Dictionary<Stat, int> OrderByDescending ( )
		{
			// Do not remove this check!! statInts *MUST* exist
			if( this.statInts == null )
				this.statInts = new ( );

			return this.statInts
					.ToDictionary( )
					.OrderByDescending( x => x.Value )
					.ToDictionary(
						pair => pair.Key
					,	pair => pair.Value
					);
		}


		/// <summary>
		/// Existing entries are left untouched. Defaults are stored without ClampStatInt: 100 for
		/// RelationshipGainsPercent, 0 for Prestige, 10 for TraversalSpeed, and otherwise the
		/// untrained default for primaries or for sub-stats.
		/// </summary>
		private void InitializeStatInt ( Stat stat )
		{
			// Do not remove this check!! statInts *MUST* exist
			if( this.statInts == null )
				this.statInts = new ( );

			if ( this.statInts.ContainsKey(stat) )
				return;

			int defaultValue;

			if( stat == Stat.RelationshipGainsPercent )

				defaultValue = 100;

			else if( stat == Stat.Prestige )

				defaultValue = 0;

			else if( stat == Stat.TraversalSpeed )

				defaultValue = 10;

			else if( IsPrimaryStat(stat) )

				defaultValue = Constants.StatDefaultUntrained;

			else
		
				defaultValue = Constants.StatSubDefaultUntrained;

			this.statInts[stat] = defaultValue;
		}

		/// <summary>
		/// MaxHP and Prestige are unbounded. TraversalSpeed stays in 1–100, so a requested 0
		/// becomes 1. Every other stat stays in 0–100, so 150 becomes 100.
		/// </summary>
		public int ClampStatInt ( Stat stat, int amount )
		=>	stat switch {
				Stat.MaxHP or Stat.Prestige	=> amount
			,	Stat.TraversalSpeed			=> amount.Clamp( 1, 100 )
			,	_							=> amount.Clamp( 0, 100 )
			};

		/// <summary>
		/// The value is clamped before comparing, so setting 120 on a stat already at 100 changes
		/// nothing and fires no event.
		/// </summary>
		public void SetStat( Stat stat, int value )
		{
			InitializeStatInt( stat );
			int oldValue = (int)GetRawStatValue(stat);
			int newValue = ClampStatInt(stat, value);

			if( oldValue == newValue )
				return;

			this.statInts[stat] = newValue;

			PayloadStatIntUpdated payload = new ( stat, oldValue, newValue );
			OnRawStatIntUpdated?.Invoke( payload );
		}

		/// <summary>
		/// Relative change that SetStat clamps: 98 + 5 stores 100.
		/// </summary>
		public void AdjustStat ( Stat stat, int amount )
		{
			int existingAmount = (int)GetRawStatValue(stat);
			int adjustedAmount = existingAmount + amount;

			SetStat( stat, adjustedAmount );
		}

		/// <summary>
		/// Experience is always credited to the primary stat. Each level costs as many points as
		/// the current level, and the cost rises by one per level. Trace: level 3, exp 2, add 5
		/// gives 7; paying 3 leaves 4 at level 4; paying 4 leaves 0 at level 5. So exp 0 is stored,
		/// SetStat sets 5, and the event reports 3 to 5. A total at or below zero skips the loop
		/// and is stored as is.
		/// </summary>
		public void AddStatExp ( Stat stat, int addExp = 1 )
		{
			Stat statPrimary = GetPrimaryStat( stat );
			(int currentExp, int levelUpExp) = GetStatExpProgress( stat );
			int exp = currentExp + addExp;
			int level = levelUpExp;
			while( exp > 0 )
			{
				if( exp < level )
					break;

				exp -= level;
				level++;
			}

			this.experiencePointsByStat[statPrimary] = exp;

			if( level != levelUpExp )
			{
				SetStat( statPrimary, level );

				PayloadStatIntUpdated payload
					= new ( statPrimary, levelUpExp, level );

				OnRawStatIntLeveledUp?.Invoke( payload );
			}
		}

		/// <summary>
		/// Returns (experience toward the next level, current level of the primary stat). A missing
		/// experience entry reads as 0. The level also equals the cost of the next level in
		/// AddStatExp.
		/// </summary>
		public (int,int) GetStatExpProgress ( Stat stat )
		{
			Stat statPrimary = GetPrimaryStat( stat );
			int level = (int)GetRawStatValue( statPrimary );

			// Do not remove this check!! experiencePointsByStat *MUST* exist
			if( this.experiencePointsByStat == null )
				this.experiencePointsByStat = new ( );

			this.experiencePointsByStat.TryGetValue( statPrimary, out int exp );

			return ( exp, level );
		}


		/// <summary>
		/// Unknown names are created as false on first read.
		/// </summary>
		public bool GetRawBool( string stat )
		{
			InitializeBool(stat);
			return this.statBools[stat];
		}

		/// <summary>
		/// The names "None" and "Any" log an error and return false. Otherwise the result equals
		/// GetRawBool.
		/// </summary>
		public bool GetBool( string stat )
		{
			if( stat == "None" || stat == "Any" )
			{
				DLogger.Error(400 + 35, "Tried to get stat value of " + stat + ". Returning 0.", ProcessTag.Stats);
				return false;
			}

			InitializeBool(stat);
			return ( GetRawBool(stat) ? 1 : 0 ) > 0;
		}

		public void SetBool( string stat, bool value )
		{
			InitializeBool(stat);
			this.statBools[stat] = value;
		}

		private void InitializeBool(string stat)
		{
			// Do not remove this check!! statBools *MUST* exist
			if( this.statBools == null )
				this.statBools = new ( );

			if ( this.statBools.ContainsKey(stat) )
				return;

			this.statBools[stat] = false;
		}


		/// <summary>
		/// These twelve stats take Constants.StatDefaultUntrained as their default in
		/// InitializeStatInt.
		/// </summary>
		public static bool IsPrimaryStat(Stat stat)
		{
			return (
				stat == Stat.Strength
			||	stat == Stat.Athletics
			||	stat == Stat.Craft
			||	stat == Stat.Enchanting
			||	stat == Stat.Stealth
			||	stat == Stat.Weapons

			||	stat == Stat.Perception
			||	stat == Stat.Persuasion
			||	stat == Stat.Perform
			||	stat == Stat.Scholarship
			||	stat == Stat.HandleAnimal
			||	stat == Stat.Survival
			);
		}

		public static bool IsSchoolStat(Stat stat)
		=>	stat == Stat.Fire
		||	stat == Stat.Ice
		||	stat == Stat.Earth
		||	stat == Stat.Arcane
		||	stat == Stat.Storm;

		/// <summary>
		/// Listed sub-stats map to their parent. Every other stat, including primaries and unlisted
		/// ones such as Fire, maps to itself. That is why GetTotalStatValue recurses only for
		/// listed sub-stats.
		/// </summary>
		public static Stat GetPrimaryStat(Stat stat)
		{
			Stat statPrimary = Stat.None;

			switch(stat)
			{
				case Stat.Strength:
					statPrimary = Stat.Strength;
					break;

				case Stat.Athletics:
				case Stat.Jump:
				case Stat.Climb:
				case Stat.Run:
				case Stat.MovementSpeed:
					statPrimary = Stat.Athletics;
					break;

				case Stat.Craft:
				case Stat.Creativity:
				case Stat.Cooking:

				case Stat.CraftPotion:
				case Stat.CraftAlcohol:
				case Stat.CraftWeapon:
				case Stat.CraftArmor:
				case Stat.CraftJewelry:
				case Stat.CraftTailoring:
					statPrimary = Stat.Craft;
					break;

				case Stat.Stealth:
				case Stat.Hunting:
					statPrimary = Stat.Stealth;
					break;

				case Stat.Survival:
				case Stat.Fishing:
					statPrimary = Stat.Survival;
					break;

				case Stat.Perception:
				case Stat.DetectTrap:
					statPrimary = Stat.Perception;
					break;
			}

			// Stat.None itself also falls through here and maps to None.
			if( statPrimary == Stat.None )
				statPrimary = stat;

			return statPrimary;
		}

		#region Buffs
		/// <summary>
		/// An id of -1 means no manager exists yet, so one is created and its id is kept in the
		/// serialized field. Otherwise the saved id is looked up. Calling this can therefore create
		/// a manager as a side effect.
		/// </summary>
		public BuffManager GetBuffManager ( )
		{
			if( buffManager == null )
			{
				if( buffManagerId == -1 )
				{
					buffManager = BuffManagers.CreateNewBuffManager( );
					buffManagerId = buffManager.buffManagerId;
				}
				else
					buffManager = BuffManagers.GetBuffManagerById( buffManagerId );
			}
			return buffManager;
		}
		public bool HasBuffManager ( ) => buffManager != null;
		#endregion
		#endregion


		#region Variables
		[SerializeField]public int buffManagerId = -1;     // Relies on BuffManagers
		[SerializeField]public WorldDate lastLandmarkUpdate;

		[SerializeField]private SerializableDictionary<Stat,int>	statInts;
		[SerializeField]private SerializableDictionary<Stat,int>	experiencePointsByStat;
		[SerializeField]private SerializableDictionary<string,bool>	statBools;

		/// <summary>
		/// Not serialized, so it is null after loading until GetBuffManager resolves it by
		/// buffManagerId.
		/// </summary>
		[NonSerialized] private BuffManager? buffManager;
		#endregion
	}
}

namespace Archmage.Stats
{
	[System.Serializable]
	public class StatsManagers
	{
		#region Methods
		/// <summary>
		/// Throws when the id is not registered instead of returning null.
		/// </summary>
		public static StatsManager GetStatsManagerById(int targetId)
		{
			if(instance.statsManagersById.TryGetValue(targetId, out StatsManager rs))
				return rs;

			throw new System.Exception (
				"Could not find StatsManager id:" + targetId
			);
		}

		/// <summary>
		/// Ids continue past the highest seen, so the first holder after a reset gets 0.
		/// </summary>
		public static StatsManager CreateNewStatsManager()
		{
			++instance.highestStatsManagerId;

			StatsManager statsManager	= new()
			{
				id = instance.highestStatsManagerId
			};

			AddStatsManager(statsManager);
			return statsManager;
		}

		/// <summary>
		/// Raising highestStatsManagerId keeps later CreateNewStatsManager ids from colliding with
		/// added ones. Dictionary.Add throws on a duplicate id.
		/// </summary>
		public static void AddStatsManager(StatsManager statsManager)
		{
			instance.statsManagersByOrder.Add(statsManager);
			instance.statsManagersById.Add(statsManager.id, statsManager);

			if(statsManager.id > instance.highestStatsManagerId)
				instance.highestStatsManagerId = statsManager.id;
		}

		/// <summary>
		/// The linked buff manager is removed only when it is already resolved in memory.
		/// </summary>
		public static void RemoveStatsManager(StatsManager statsManager)
		{
			instance.statsManagersByOrder.Remove(statsManager);
			instance.statsManagersById.Remove(statsManager.id);

			if( statsManager.HasBuffManager() )
				BuffSystem.BuffManagers
					.RemoveBuffManager(statsManager.GetBuffManager());
		}

		/// <summary>
		/// Replaces the instance, so later calls start from an empty registry with highest id -1.
		/// </summary>
		public static void DisposeInstances()
		{
			instance.statsManagersByOrder.Clear();
			instance.statsManagersById.Clear();

			instance.highestStatsManagerId = -1;

			instance = new StatsManagers();
		}

		/// <summary>
		/// Only the list is serialized, so the id lookup and highest id are rebuilt from it.
		/// Duplicate ids in the JSON throw from Dictionary.Add.
		/// </summary>
		public static void Load(string json)
		{
			instance = JsonUtility.FromJson<StatsManagers>(json);

			foreach(StatsManager data in instance.statsManagersByOrder)
			{
				instance.statsManagersById.Add( data.id, data );

				if( data.id > instance.highestStatsManagerId )
					instance.highestStatsManagerId = data.id;
			}
		}

		public static void PostLoadingHookup()
		{
		}

		///<param name ="prettyPrint">Makes JSON easier to see, use for debugging only</param>
		public static string Save(bool prettyPrint = true)
		{
			// Writes only serialized fields: the ordered list, with each StatsManager's own
			// serialized fields.
			return JsonUtility.ToJson(instance, prettyPrint);
		}
		#endregion


#region Variables
		/// <summary>
		/// Sole persisted store of holders; statsManagersById is derived from it.
		/// </summary>
		[SerializeField] private	List<StatsManager>				statsManagersByOrder = new();

		[NonSerialized] private		Dictionary<int,StatsManager>	statsManagersById
			= new();	// Relies on StatsManagers
		[NonSerialized] private		int								highestStatsManagerId = -1;

		[NonSerialized] private		static	StatsManagers	instance = new();
#endregion
	}
}

namespace Archmage.Quests
{
	[CommandPrefix ( "Quests." )]
	public static class DeveloperTools
	{
		///<summary>Lists all current quests</summary>
		[Command]
		public static void ListCurrentQuests ( )
		{
			// Quests without a current phase are logged as errors with their GUID, so they can be
			// removed by GUID.
			foreach ( Quest quest in QuestSystem.Instance.activeQuests )
			{
				if( quest.currentPhase == null )
					Debug.LogError(
						"QUEST INVALID: \"" + quest.title
					+	"\": " + quest.GetLogEntry()
					+	" [" + quest.guid + "]"
					);
				else
					Debug.Log(
						"\"" + quest.title + "\": " + quest.GetLogEntry()
					+	" [" + quest.guid + "]"
					);
			}
		}


		///<summary>Removes all active quests without a current phase</summary>
		[Command]
		public static void RemoveAllInvalidActiveQuests ( )
		{
			List<Quest> quests = QuestSystem.Instance.activeQuests;

			int count = quests.Count;

			List<string> removedQuests = new ( );

			// Iterates backwards so RemoveAt does not shift entries not yet visited.
			for( int i = count-1; i >= 0; --i )
			{
				Quest quest = quests[i];

				if( quest.currentPhase is null )
				{
					QuestSystem.Instance.activeQuests.RemoveAt( i );
					removedQuests.Add( quest.title );
				}
			}

			Debug.Log($"{removedQuests.Count} invalid quests found to remove.");

			if( removedQuests.Count > 0 )
				Debug.Log(
					"Removed the following invalid quests: "
				+	removedQuests.ToStringList( "; " )
				);
		}


		///<summary>Removes quest by GUID</summary>
		[Command]
		public static void RemoveActiveQuestByGUID ( string guid )
		{
			// Removes only the first match; other quests with the same GUID stay.
			Quest? quest = QuestSystem.Instance.activeQuests
				.FirstOrDefault( x => x.guid == guid );

			if( quest is null )
			{
				Debug.Log( "No quest with GUID \"" + guid + "\" found." );
				return;
			}

			QuestSystem.Instance.activeQuests.Remove( quest );
			Debug.Log( "Removed quest with GUID \"" + guid + "\" titled \"" + quest.title + "\"" );
		}


		///<summary>Removes quest by name</summary>
		[Command]
		public static void RemoveActiveQuestByName ( string name )
		{
			// Matches on title and removes only the first quest with that name.
			Quest? quest = QuestSystem.Instance.activeQuests
				.FirstOrDefault( x => x.title == name );

			if( quest is null )
			{
				Debug.Log( "No quest with name \"" + name + "\" found." );
				return;
			}

			QuestSystem.Instance.activeQuests.Remove( quest );
			Debug.Log( "Removed quest titled \"" + quest.title + "\"" );
		}
	}
}
