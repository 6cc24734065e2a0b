/*
 * Defines the base personality trait. A trait carries stat buffs, baseline emotion and
 * relationship values, and a rule table that says how a character holding the trait reacts in
 * conversation and what lines it says. Each subclass builds its reaction branches and dialogue
 * options once, through the fluent ListenTo and WhenI builders. The results are cached in static
 * dictionaries keyed by the subclass's runtime type, and every instance of that subclass shares
 * them. For saving, only the TraitType is written. Loading resolves that TraitType back to the
 * instance held in the static traits dictionary, and FillReference adds the stat buff once per
 * instance. Description strings are read from a spreadsheet resource into a static list and looked
 * up by trait type and data type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.Bard.Shared;
using Defiance;
using Defiance.SaveSystem;
using DG.Tweening;
using QFSW.QC;
using UnityEngine;

namespace Archmage
{
	/// <summary>
	/// The save members near the end (CreateDataRow, FillReference, TraitDataRow) and the tag
	/// members (ContextTags, GetRequiredTags) are what this class supplies toward its two
	/// interfaces.
	/// </summary>
	public class Trait : ISaveable, ITextGenContext
	{
		#region constructor
		/// <summary>
		/// Init, SetupCaches and through it the virtual GetReactionTree and
		/// GetDialogueOptionsForReactions all run from this base constructor. By C# rules, subclass
		/// overrides therefore execute before the subclass constructor body has run.
		/// </summary>
		public Trait()
		{
			// Init runs before the loading check, so the name is set even on the early-return path
			// that skips the caches.
			Init();

			// While a save is loading, the caches are not built here. A trait constructed during a
			// load has its caches built on first use by ProcessReaction or GetDialogueForReaction.
			if (ApplicationMaster.isLoading) return;
			SetupCaches();
		}

		/// <summary>
		/// Builds each cache at most once per runtime type, guarded by ContainsKey. ProcessReaction
		/// and GetDialogueForReaction can call it on every use, and after the first build it is
		/// only two dictionary lookups. All instances of one subclass share the same two lists, so
		/// changing a cached entry changes it for every holder of that trait type.
		/// </summary>
		void SetupCaches()
		{
			// GetType gives the most-derived class, for example TraitFunny rather than Trait. That
			// is why each subclass gets its own cache entry built from its own overrides.
			Type type = GetType();
			if (!cacheDialogueOptions.ContainsKey(type))
				cacheDialogueOptions[type] = GetDialogueOptionsForReactions();
			if (!cacheReactionTrees.ContainsKey(type))
				cacheReactionTrees[type] =  GetReactionTree();
		}

		/// <summary>
		/// The default name is the namespace-qualified type name. ToString returns it, so this is
		/// what a trait prints as unless an override assigns something else.
		/// </summary>
		protected virtual void Init()
		{
			name = GetType().ToString();
		}
		#endregion
		
		#region static functions
		// load data from excel
		public static void LoadExcelData()
		{
			// Fills DescriptionData. This must run before GoodName, BadName or SelfName are read:
			// until then DescriptionData is null, and the LINQ Where in GetDescription throws
			// ArgumentNullException on a null source.
			ExcelReaderEx<TraitDescriptionData> reader = new ExcelReaderEx<TraitDescriptionData>();
		
			//map each field to a column in the excel
			reader.mapping = new List<FieldMap>()
				{
					new FieldMap("TraitType", "traitType"),
					new FieldMap("DataType", "dataType"),
					new FieldMap("Description", "description"),
				};

			// Rows that fail validation are rejected, including those without a Description.
			reader.RowValidator = ValidateExcelRow;;
			reader.ReadAndParseExcel("Data/TraitDescriptions");
			
			// Assigns rather than appends, so calling this again replaces the rows from any
			// earlier load.
			DescriptionData = reader.data;
			DLogger.Log($"Loaded Question Data: {DescriptionData.Count}", ProcessTag.System);
			// Runs a real lookup straight after loading, so the log shows whether a
			// TraitAmbitious/Self row came through the mapping and validation.
			string desc = GetDescription(TraitType.TraitAmbitious, "Self");
			DLogger.Log("Testing Trait Description Data: "+ desc, ProcessTag.System);
		}
		
		// rows missing any field are rejected
		static bool ValidateExcelRow(TraitDescriptionData data)
		{
			// Only null is tested. A field holding an empty string passes and stays in the data.
			if (data.traitType == null 
			    || data.dataType == null
			    || data.description == null)
				return false;
			return true;
		}
		
		/// <summary>
		/// Compares traitType against the enum member's name, so TraitType.TraitFunny matches only
		/// a cell reading exactly "TraitFunny" (ordinal, case-sensitive ==). dataType is compared
		/// ignoring case under the current culture, so "good" or "GOOD" both match "Good".
		/// </summary>
		static string GetDescription(TraitType type, string dataType)
		{
			var ofType = DescriptionData.Where(x => x.traitType == type.ToString() && x.dataType.Equals(dataType, StringComparison.CurrentCultureIgnoreCase));
			var list = ofType.ToList();
			
			// All matching rows go to ChooseOne, so several rows for one trait and data type pair
			// are all candidates for the returned description.
			return list.ChooseOne().description;
		}
		#endregion

		/// <summary>
		/// Null until LoadExcelData assigns it. Shared by every trait, because lookups filter by
		/// trait type rather than by instance.
		/// </summary>
		static List<TraitDescriptionData> DescriptionData;

		[Design]
		public string name;
		[Design]
		public string description;
		
		/// <summary>
		/// Used both to look up descriptions and as the only value CreateDataRow saves.
		/// TraitDataRow.Extract turns it back into traits[traitType]. If this value differed from
		/// the instance's own key in traits, a load would return another trait: a TraitFunny
		/// instance holding TraitType.TraitClever would come back as the TraitClever instance.
		/// </summary>
		public TraitType myTraitType;
		
		/// <summary>
		/// Each read runs a fresh scan and a fresh ChooseOne. With several Good rows for this
		/// trait, two reads can return different strings.
		/// </summary>
		public string GoodName => GetDescription(myTraitType, "Good");

		public string BadName => GetDescription(myTraitType, "Bad");

		public string SelfName => GetDescription(myTraitType, "Self");

		/// <summary>
		/// SetupBuffs reads this once when the buff is built. Later edits to either adjustment
		/// dictionary do not reach a buff already added to buffManager. Being sorted, entries go
		/// into the buff in Stat key order.
		/// </summary>
		[Design] 
		public SortedDictionary<Stat, float> FlatStatAdjustments = new SortedDictionary<Stat, float>();
		[Design]
		public SortedDictionary<Stat, float> PercentageStatAdjustments = new SortedDictionary<Stat, float>();

		/// <summary>
		/// Holds the single Buff that SetupBuffs creates from the two adjustment dictionaries.
		/// </summary>
		public BuffManager buffManager = new BuffManager();
		/// <summary>
		/// Set by FillReference so repeated loads resolving to the same shared trait do not stack
		/// duplicate buffs.
		/// </summary>
		bool buffsSetup;
		
		[DesignUnsupported]
		public List<Type> traitsComplementing = new List<Type>();
		[DesignUnsupported]
		public List<Type> traitsConflicting = new List<Type>();
		[DesignUnsupported]
		public List<Type> traitsIncompatible = new List<Type>();

		/// <summary>
		/// Baseline per emotion, before any decay or adjustment. Happy scales with where Wellbeing
		/// sits in 60–100. Sad uses the complement of its position in 0–40, so lower wellbeing
		/// gives more sadness. For example, a position of 0.5 for Happy gives 0.5 × 25 = 12.5, and
		/// a position of 0.25 for Sad gives (1 − 0.25) × 25 = 18.75. Every other emotion has a base
		/// of 0 unless a subclass overrides this.
		/// </summary>
		public virtual float GetEmotionalStateBase(Emotion emotion, Character character)
		{
			float value;
			switch (emotion)
			{
				case (Emotion.Happy):
					value = utility.PercentWithinRange( character.Wellbeing, 60f, 100f ) * 25f;
					break;
				case (Emotion.Sad):
					value = ( 1f - utility.PercentWithinRange( character.Wellbeing, 0f, 40f ) ) * 25f;
					break;
				default:
					value = 0f;
					break;
			}

			return value;
		}

		/// <summary>
		/// Spread over a week of days. GetRelationshipDecay over hours equal to daysPerWeek ×
		/// hoursPerDay yields daysPerWeek × (3 / daysPerWeek) = 3 in total.
		/// </summary>
		[Design] 
		public float dailyRelationshipDecay = 3f / WorldDate.daysPerWeek;
		[Design] 
		public float hourlyEmotionalStateDecay = 5f;

		/// <summary>
		/// Static and keyed by runtime type. The traits dictionary further down constructs
		/// instances during static initialization, and C# runs static field initializers in textual
		/// order, so these two dictionaries must stay declared above it.
		/// </summary>
		static Dictionary<Type, List<ReactionBranch>> cacheReactionTrees = new Dictionary<Type, List<ReactionBranch>>();
		static Dictionary<Type, List<ReactionDialogueOption>> cacheDialogueOptions = new Dictionary<Type, List<ReactionDialogueOption>>();

		/// <summary>
		/// Does nothing when both dictionaries are empty. Otherwise it puts every percentage and
		/// flat adjustment into one new Buff and adds it. Each call adds another Buff, so
		/// FillReference's buffsSetup flag is what keeps a trait from gaining the buff twice.
		/// </summary>
		void SetupBuffs()
		{
			if (PercentageStatAdjustments.Count > 0 || FlatStatAdjustments.Count > 0)
			{
				Buff buff = new Buff();

				foreach (Stat stat in PercentageStatAdjustments.Keys)
				{
					buff.AddPercentageSkillAdjustment(stat, PercentageStatAdjustments[stat]);
				}

				foreach ( Stat stat in FlatStatAdjustments.Keys )
				{
					buff.AddSkill( stat, FlatStatAdjustments[stat] );
				}

				buffManager.AddBuff( buff );
			}
		}
		/// <summary>
		/// Branches are tried in the order GetReactionTree listed them, and the first whose
		/// TryProcess returns true ends the search. List order is therefore priority. Among the
		/// Ask.Why SuccessCritical rules, the one with IfRightAfter(Tell.Insult) comes first, so
		/// after an insult it gets the first chance to respond with an apology. If no branch
		/// returns true, the reaction gets no response from this trait.
		/// </summary>
		public void ProcessReaction(Reaction action, Character character)
		{
			Type type = GetType();
			// Covers instances constructed while a save was loading, whose constructor skipped
			// building the caches.
			SetupCaches();
			foreach (ReactionBranch branch in cacheReactionTrees[type])
			{
				if( branch.TryProcess(action, character, this) )
					return;
			}
		}

		/// <summary>
		/// Returns the first option, in GetDialogueOptionsForReactions order, whose IsValid passes,
		/// so specific options must be listed before their fallbacks. Returns null when no option
		/// is valid for the reaction.
		/// </summary>
		public virtual string GetDialogueForReaction(Reaction reaction, Character character)
		{
			_ = reaction.target;
			
			SetupCaches();
			foreach( var branch in cacheDialogueOptions[GetType()] )
			{
				// The option objects are shared through the per-type cache, so me is overwritten
				// on every call. It is set before IsValid, so validity checks see the character
				// now speaking.
				branch.me = character;
				if( !branch.IsValid(reaction) )
					continue;
				// One line is picked from the option's Say list by utility.Choose. The raw line,
				// with bracket tokens such as [topic.job.name], goes to
				// reaction.GetParsedDialogue.
				return reaction.GetParsedDialogue(Defiance.utility.Choose(branch.dialogueOptions));
			}
			return null;
		}

		/// <summary>
		/// Neutral starting relationship. Subclasses override to bias it.
		/// </summary>
		public virtual float GetRelationshipBase( Character character, Character other )
		{
			return 0f;
		}

		/// <summary>
		/// Worked example: with hours equal to hoursPerDay, value equals dailyRelationshipDecay. If
		/// other is among character's family members, that drops to a tenth. The family test is a
		/// Contains over the list GetFamilyMembers returns, so it applies only to characters in
		/// that list.
		/// </summary>
		public virtual float GetRelationshipDecay( Character character, Character other, float hours )
		{
			float value = (hours / WorldDate.hoursPerDay) * dailyRelationshipDecay;
			// Feelings of affection for family decay way slower than for most people.
			if (character.GetFamilyMembers( ).Contains( other )) {
				value *= 0.1f;
			}
			return value;
		}

		/// <summary>
		/// Amplifies adjustments for characters under 16 by 16 divided by age: age 8 gives ×2, age
		/// 4 gives ×4. Age exactly 0 takes the fixed ×20 branch instead of dividing by zero. Ages
		/// 16 and up return the adjustment unchanged.
		/// </summary>
		public virtual float GetRelationshipAdjustment( Character character, Character other, float adjustment)
		{
			float myAge = character.GetAge();
			if ( myAge < 16 )
			{
				adjustment *= ((myAge == 0) ? 20 : ( 16 / myAge ) );
			}
			return adjustment;
		}

		/// <summary>
		/// The base reaction rules every trait starts from. A subclass overrides this to replace or
		/// extend the list, and the result is cached once per subclass by SetupCaches.
		/// </summary>
		protected virtual List<ReactionBranch> GetReactionTree()
		{
			// Order is priority, because ProcessReaction stops at the first branch that succeeds.
			// The four player Tell.Greet branches, for best friend, casual friend and enemy, come
			// before the one whose only condition is me being the player, so that last one acts as
			// the fallback. Each Ask.Why, Tell.Apology, Tell.Compliment, Tell.Flatter and
			// Tell.Joke group splits on the reaction's TestResult, one branch per outcome.
			return new List<ReactionBranch>(){
				Trait.ListenTo( Ask.Info ).If( ( Reaction r ) => ( r as ReactionAskInfo ).question == ReactionAskInfo.Question.Birthday ).AndReactBy( Tell.Birthday ).WithImpetus( 10f, 10f ),
				Trait.ListenTo( Ask.Info ).If( ( Reaction r ) => ( r as ReactionAskInfo ).question == ReactionAskInfo.Question.Family ).AndReactBy( Tell.Family ).WithImpetus( 10f, 10f ),
				Trait.ListenTo( Ask.Info ).If( ( Reaction r ) => ( r as ReactionAskInfo ).question == ReactionAskInfo.Question.FavoriteFood ).AndReactBy( Tell.FavoriteFood ).WithImpetus( 10f, 10f ),
				Trait.ListenTo( Ask.Info ).If( ( Reaction r ) => ( r as ReactionAskInfo ).question == ReactionAskInfo.Question.Job ).AndReactBy( Tell.Job ).WithImpetus( 10f, 10f ),
				Trait.ListenTo( Ask.Info ).If( ( Reaction r ) => ( r as ReactionAskInfo ).question == ReactionAskInfo.Question.ReasonHere ).AndReactBy( Tell.ReasonHere ).WithImpetus( 10f, 10f ),
				Trait.ListenTo( Ask.Info ).If( ( Reaction r ) => ( r as ReactionAskInfo ).question == ReactionAskInfo.Question.Reputation ).AndReactBy( Tell.Reputation ).WithImpetus( 10f, 10f ),
				Trait.ListenTo( Ask.Info ).If( ( Reaction r ) => ( r as ReactionAskInfo ).question == ReactionAskInfo.Question.Skills ).AndReactBy( Tell.Skills ).WithImpetus( 10f, 10f ),
				
				Trait.ListenTo( Ask.Interest ).AndReactBy( Tell.Interest ).WithImpetus( 10f, 10f ),
				
				Trait.ListenTo( Ask.InterestDetail ).AndReactBy( Tell.InterestDetail ).WithImpetus( 10f, 10f )
					.AndReactBy( Tell.InterestDetail ).WithOdds(50f)
					.AndReactBy( Tell.InterestDetail ).WithOdds(50f)
					.AndReactBy( Tell.InterestDetail ).WithOdds(50f)
					.AndReactBy( Tell.InterestDetail ).WithOdds(50f)
					.AndReactBy( Tell.InterestDetail ).WithOdds(50f),
				
				Trait.ListenTo( Ask.Job ).AndReactBy( Tell.Job ).WithImpetus( 10f, 10f ),
				Trait.ListenTo( Ask.Job ).IfNoRecent( Ask.Job ).From( Anybody ).To( Them ).AndReactBy( Ask.Job ).AndWait( null ),
				Trait.ListenTo( Ask.JobOpinion ).AndReactBy( Tell.JobOpinion ).WithImpetus( 10f, 10f ),
				Trait.ListenTo( Ask.News ).AndReactBy( Ask.EventKnow ).WithImpetus( 10f, 10f ),
				
				Trait.ListenTo( Ask.Secret ).If( r => r.target.relationships[r.character].IsBestFriend( ) ).AndReactBy( Tell.Secret ).WithImpetus( 10f, 10f ),
				Trait.ListenTo( Ask.Secret ).If( r => !r.target.relationships[r.character].IsBestFriend( ) ).AndReactBy( Tell.No ).WithImpetus( 10f, 10f ).AndReactBy( Ask.Why ),
				Trait.ListenTo( Ask.Secret ).If( r => r.target.relationships[r.character].IsEnemy ).AndReactBy( Tell.No ).WithImpetus( 10f, 10f ).AndReactBy( Tell.Insult ).WithImpetus( 10f, 10f ),

				Trait.ListenTo( Ask.Wellbeing ).AndReactBy( Tell.Wellbeing ).WithImpetus( 10f, 10f ).AndReactBy( Tell.RecentMemory ).WithImpetus( 10f, 10f ),
				Trait.ListenTo( Ask.Wellbeing ).IfNoRecent( Ask.Wellbeing ).From( Anybody ).To( Them ).AndReactBy( Ask.Wellbeing ).AndWait( null ),
				
				Trait.ListenTo( Ask.Why ).If( ( Reaction r ) => ( r as ReactionAskWhyAction ).result == TestResult.FailCritical )
					.AndReactBy( Tell.StopTopic ).AndReactBy( Tell.Insult ),
				Trait.ListenTo( Ask.Why ).If( ( Reaction r ) => ( r as ReactionAskWhyAction ).result == TestResult.Fail )
					.AndReactBy( Tell.StopTopic ),
				Trait.ListenTo( Ask.Why ).If( ( Reaction r ) => ( r as ReactionAskWhyAction ).result == TestResult.Success )
					.AndReactBy( Tell.Why ),
				Trait.ListenTo( Ask.Why ).If( ( Reaction r ) => ( r as ReactionAskWhyAction ).result == TestResult.SuccessCritical )
					.IfRightAfter( Tell.Insult ).AndReactBy( Tell.Apology ).AndReactBy( Tell.Why ),
				Trait.ListenTo( Ask.Why ).If( ( Reaction r ) => ( r as ReactionAskWhyAction ).result == TestResult.SuccessCritical )
					.AndReactBy( Tell.Thanks ).AndReactBy( Tell.Why ),
				
				Trait.ListenTo( Tell.Apology ).If( ( Reaction r ) => ( r as ReactionTellApology ).result == TestResult.FailCritical )
					.AndReactBy( Tell.Insult ).AdjustEmotion(Emotion.Disgust, +50),
				Trait.ListenTo( Tell.Apology ).If( ( Reaction r ) => ( r as ReactionTellApology ).result == TestResult.Fail )
					.AndReactBy( Tell.StopTopic ).AdjustEmotion(Emotion.Disgust, +5),
				Trait.ListenTo( Tell.Apology ).If( ( Reaction r ) => ( r as ReactionTellApology ).result == TestResult.Success )
					.AndReactBy( Tell.Thanks ).AdjustEmotion(Emotion.Disgust, -20),
				Trait.ListenTo( Tell.Apology ).If( ( Reaction r ) => ( r as ReactionTellApology ).result == TestResult.SuccessCritical )
					.AndReactBy( Tell.Thanks ).AndReactBy( Tell.Apology ).AdjustEmotion(Emotion.Disgust, -50),
				
				Trait.ListenTo( Tell.Compliment ).If( ( Reaction r ) => ( r as ReactionTellCompliment ).result == TestResult.FailCritical )
					.AndReactBy( Tell.Insult ).AdjustEmotion(Emotion.Disgust, +50),
				Trait.ListenTo( Tell.Compliment ).If( ( Reaction r ) => ( r as ReactionTellCompliment ).result == TestResult.Fail )
					.AndReactBy( Tell.StopTopic ).AdjustEmotion(Emotion.Disgust, +30),
				Trait.ListenTo( Tell.Compliment ).If( ( Reaction r ) => ( r as ReactionTellCompliment ).result == TestResult.Success )
					.AndReactBy( Tell.Thanks ).AdjustEmotion(Emotion.Happy, +20),
				Trait.ListenTo( Tell.Compliment ).If( ( Reaction r ) => ( r as ReactionTellCompliment ).result == TestResult.SuccessCritical )
					.AndReactBy( Tell.Thanks ).WithImpetus( 10f, 10f ).AndReactBy( Tell.Compliment ).WithImpetus( 10f, 10f )
					.AdjustEmotion(Emotion.Happy, +30),
				
				Trait.ListenTo( Ask.EventDetail ).AndReactBy( Tell.EventDetail ),
				
				Trait.ListenTo( Tell.Flatter ).If( ( Reaction r ) => ( r as ReactionTellFlatter ).result == TestResult.FailCritical )
					.AndReactBy( Tell.Insult ).WithImpetus( 10f, 10f ).AndReactBy( Tell.StopTopic )
					.AdjustEmotion(Emotion.Disgust, +50),
				Trait.ListenTo( Tell.Flatter ).If( ( Reaction r ) => ( r as ReactionTellFlatter ).result == TestResult.Fail )
					.AndReactBy( Tell.StopTopic )
					.AdjustEmotion(Emotion.Disgust, +20),
				Trait.ListenTo( Tell.Flatter ).If( ( Reaction r ) => ( r as ReactionTellFlatter ).result == TestResult.Success )
					.AndReactBy( Tell.Thanks )
					.AdjustEmotion(Emotion.Happy, +20),
				Trait.ListenTo( Tell.Flatter ).If( ( Reaction r ) => ( r as ReactionTellFlatter ).result == TestResult.SuccessCritical )
					.AndReactBy( Tell.Thanks ).WithImpetus( 10f, 10f ).AndReactBy( Tell.Flatter )
					.AdjustEmotion(Emotion.Happy, +50),
				
				Trait.ListenTo( Tell.Insult ).IfRightAfter( Tell.Compliment ).AndReactBy( Tell.Apology ),
				Trait.ListenTo( Tell.Insult ).IfRightAfter( Tell.Flatter ).AndReactBy( Tell.Apology ),
				Trait.ListenTo( Tell.Insult ).If(r => r.reactionTo == null).AndReactBy( Ask.Why ).AdjustEmotion(Emotion.Disgust, +50),
				
				Trait.ListenTo( Tell.Interest ).AndReactBy( Ask.InterestDetail ).AndWait( null ),
				Trait.ListenTo( Tell.Interest ).To( Anybody ).AndRemoveThoughtOf( Ask.Interest ),
				Trait.ListenTo( Tell.InterestDetail ).IfRightAfter( Tell.InterestDetail ).IfRightAfter( Tell.InterestDetail ).AndReactBy( Tell.StopTopic ).WithImpetus( 10f, 10f ),
				Trait.ListenTo( Tell.InterestDetail ).To( Anybody ).AndRemoveThoughtOf( Ask.InterestDetail ),
				
				Trait.ListenTo( Tell.Joke ).If( ( Reaction r ) => ( r as ReactionTellJoke ).result == TestResult.FailCritical ).AndReactBy( Tell.Insult )
					.AdjustEmotion(Emotion.Disgust, +50),
				Trait.ListenTo( Tell.Joke ).If( ( Reaction r ) => ( r as ReactionTellJoke ).result == TestResult.Fail )
					.AndWait( Exclaim.Silence ).AndReactBy( Ask.Why )
					.AdjustEmotion(Emotion.Disgust, +20),
				Trait.ListenTo( Tell.Joke ).If( ( Reaction r ) => ( r as ReactionTellJoke ).result == TestResult.Success )
					.AndWait( Exclaim.Humor )
					.AdjustEmotion(Emotion.Happy, +20),
				Trait.ListenTo( Tell.Joke ).If( ( Reaction r ) => ( r as ReactionTellJoke ).result == TestResult.SuccessCritical )
					.AndWait( Exclaim.Humor ).AndWait( Exclaim.Humor ).AndWait( Exclaim.Humor )
					.AdjustEmotion(Emotion.Happy, +50),
				
				Trait.ListenTo( Tell.Job ).AndReactBy( Ask.JobOpinion ).AndWait( null ),
				
				Trait.ListenTo( Tell.No ).IfRightAfter( Ask.EventKnow ).From( Anybody ).To( Them )
					.AndReactBy( Tell.EventOpinion ).WithImpetus( 10f, 10f )
					.AndReactBy( Ask.EventOpinion ).AndWait( null ),
				
				Trait.ListenTo( Tell.Secret ).If(r => !r.target.relationships[r.character].IsEnemy ).AndReactBy( Tell.Sympathy ).WithImpetus( 10f, 10f ),
				Trait.ListenTo( Tell.Secret ).If(r => !r.target.relationships[r.character].IsCasualFriend() )
						.AndReactBy( Ask.Why ),
				Trait.ListenTo( Tell.Secret ).If( r => r.target.relationships[r.character].IsEnemy ).AndReactBy( Tell.Insult ).WithImpetus( 10f, 10f ),
				
				ListenTo(Tell.StopTopic).IfRightAfter(Tell.Apology).From(Me).To(Them).Not().AndReactBy(Tell.Apology).AndWait(),

				Trait.ListenTo( Tell.Sympathy ).AndReactBy( Tell.Thanks ).WithImpetus( 10f, 10f ),
				
				Trait.ListenTo( Tell.Thanks ).AndWait( Exclaim.Pleasure ),
				
				Trait.ListenTo( Tell.Wellbeing ).To( Anybody ).IfDeliveryWellbeingIs( Bad ).AndReactBy( Ask.Why ).WithImpetus( 10f, 10f ).AndWait( ),
				Trait.ListenTo( Tell.Wellbeing ).To( Anybody ).IfDeliveryWellbeingIs( Great ).AndReactBy( Ask.Why ).WithImpetus( 10f, 10f ).AndWait( ),
				Trait.ListenTo( Tell.Wellbeing ).To( Anybody ).AndRemoveThoughtOf( Ask.Wellbeing ),
				
				Trait.ListenTo( Tell.Why ).IfRightAfter( Ask.Why ).From( Anybody ).To( Them ).IfRightAfter( Tell.Wellbeing ).To( Anybody ).IfDeliveryWellbeingIs( Bad ).AndReactBy( Tell.Sympathy ),
				
				Trait.ListenTo( Tell.Yes ).IfRightAfter( Ask.EventKnow ).From( Anybody ).To( Them ).AndReactBy( Ask.EventOpinion ).AndWait( null ).AndReactBy( Tell.EventOpinion ).WithImpetus( 10f, 10f ),
				Trait.ListenTo( Ask.EventKnow ).AndReactBy( Tell.EventOpinion ).WithImpetus( 10f, 10f ),

				Trait.ListenTo( Ask.EventOpinion ).AndReactBy( Tell.EventOpinion ).WithImpetus( 10f, 10f ),
				
				Trait.ListenTo( Trait.Do.Enter ).To( Anybody ).If( (Character me, Character other)=>{ return SystemConversation.Instance.IsCharacterWorker( me );} )
					.AndReactBy( Tell.Greet ).AndReactBy( Ask.EventOpinion ).AndWait( null ),
				
				Trait.ListenTo( Tell.Greet ).From(ActorType.Player).IfRightAfter( Tell.Greet ).Not().AndReactBy( Tell.Greet ).WithImpetus( 10f, 10f ).AndWait( null ),
				Trait.ListenTo( Tell.Greet ).From(ActorType.Player).IfRightAfter( Tell.Greet ).AndReactBy( Ask.EventKnow ).WithImpetus( 10f, 10f ).AndWait( null ),
				
				Trait.ListenTo( Tell.Greet ).If( (Character me, Character other)=>{ return me==Game.Instance.player && (other.GetRelationship(me)?.IsBestFriend() ?? false);} ).IfNoRecent( Tell.Greet )
					// Player is best friend
					.AndReactBy(Do.GiveGift).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Tell.Compliment ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Tell.Flatter ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Tell.Joke ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Do.Duel ).WithOdds( 0 ).InterestMin( 1 )
					.AndReactBy( Do.Attack ).WithOdds( 0 ).InterestMin( 1 )
					.AndReactBy( Tell.Insult ).WithOdds( 0 ).InterestMin( 1 )
					.AndReactBy( Ask.Info ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Ask.Wellbeing ).WithOdds( 100 ).InterestMin( 1 )
					.LimitReactionsTo( 3 ).LogWhenProcessed("Player is best friend")
					,
				
				Trait.ListenTo( Tell.Greet ).If( (Character me, Character other)=>{ return me==Game.Instance.player && (other.GetRelationship(me)?.IsCasualFriend() ?? false);} ).IfNoRecent( Tell.Greet )
					// Player is friend
					.AndReactBy(Do.GiveGift).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Tell.Compliment ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Tell.Flatter ).WithOdds( 20 ).InterestMin( 1 )
					.AndReactBy( Tell.Joke ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Do.Duel ).WithOdds( 10 ).InterestMin( 1 )
					.AndReactBy( Do.Attack ).WithOdds( 10 ).InterestMin( 1 )
					.AndReactBy( Tell.Insult ).WithOdds( 20 ).InterestMin( 1 )
					.AndReactBy( Ask.Info ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Ask.Wellbeing ).WithOdds( 100 ).InterestMin( 1 )
					.LimitReactionsTo( 3 ).LogWhenProcessed("Player is friend")
					,
				
				Trait.ListenTo( Tell.Greet ).If( (Character me, Character other)=>{ return me==Game.Instance.player && (other.GetRelationship(me)?.IsEnemy ?? false);} ).IfNoRecent( Tell.Greet )
					//Player is enemy
					.AndReactBy(Do.GiveGift).WithOdds( 20 ).InterestMin( 1 )
					.AndReactBy( Tell.Compliment ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Tell.Flatter ).WithOdds( 10 ).InterestMin( 1 )
					.AndReactBy( Tell.Joke ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Do.Duel ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Do.Attack ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Tell.Insult ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Ask.Info ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Ask.Wellbeing ).WithOdds( 20 ).InterestMin( 1 )
					.LimitReactionsTo( 3 ).LogWhenProcessed("Player is enemy")
					,
				
				Trait.ListenTo( Tell.Greet ).If( (Character me, Character other)=>{ return me==Game.Instance.player;} ).IfNoRecent( Tell.Greet )
					// Neither friend nor enemy
					.AndReactBy(Do.GiveGift).WithOdds( 50 ).InterestMin( 1 )
					.AndReactBy( Tell.Compliment ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Tell.Flatter ).WithOdds( 0 ).InterestMin( 1 )
					.AndReactBy( Tell.Joke ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Do.Duel ).WithOdds( 0 ).InterestMin( 1 )
					.AndReactBy( Do.Attack ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Tell.Insult ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Ask.Info ).WithOdds( 100 ).InterestMin( 1 )
					.AndReactBy( Ask.Wellbeing ).WithOdds( 50 ).InterestMin( 1 )
					.LimitReactionsTo( 3 ).LogWhenProcessed("Player is not enemy or friend")
					,
				
				Trait.ListenTo( Tell.EventOpinion ).If((me,other)=>{return me == Game.Instance.player;})
					.AndReactBy( Ask.EventDetail ),
				
				Trait.ListenTo( Ask.EventOpinion ).If((me,other)=>{return me == Game.Instance.player;})
					.AndReactBy( Ask.EventDetail ),
				
				Trait.ListenTo( Ask.EventKnow ).If((me,other)=>{return me == Game.Instance.player;})
					.AndReactBy( Ask.EventDetail ),
			};
		}

		/// <summary>
		/// The base line table used by GetDialogueForReaction. WhenI(X) starts an option for when
		/// this character voices reaction X. The chained conditions (If, After, IfRecent…From…To,
		/// Within, AfterTime, IfWellbeingIs, Not) narrow it, and Say lists the alternative lines.
		/// Options for one reaction type run from most specific to the unconditional fallback,
		/// because the first valid option wins.
		/// </summary>
		protected virtual List<ReactionDialogueOption> GetDialogueOptionsForReactions()
		{
			var dialogueOptions = new List<ReactionDialogueOption>();
			
			// Listed first. Whenever this option is valid, the baby's babble takes precedence over
			// every later option, because GetDialogueForReaction returns the first valid match.
			dialogueOptions.Add( WhenI(Anything)
				.If((me,other)=>me.IsBaby)
				.Say("Gwa?", "Mmmmmm.", "Aaah!", "Waa!", "Ta?", "Eeer."));

			dialogueOptions.Add( WhenI(Exclaim.Humor)
				.Say("Heh heh.", "<shout>Haha!</shout>", "Heehee!"));
			
			dialogueOptions.Add( WhenI(Exclaim.Pleasure)
				.Say("<sing>Mmhmm.</sing>"));
			
			dialogueOptions.Add( WhenI(Exclaim.Shock)
				.Say("!"));
			
			dialogueOptions.Add( WhenI(Exclaim.Silence)
				.Say("..."));
			
			// Lines may contain bracket tokens such as [topic.calendarEvent.name]. The raw text is
			// handed to GetParsedDialogue unchanged.
			dialogueOptions.Add( WhenI(Ask.EventKnow)
				.Say(
					"Did you hear [topic.calendarEvent.name]?",
					"I just heard that [topic.calendarEvent.name], and I'm pissed! Did you hear?",
					"I guess that somehow [topic.calendarEvent.name].")
			);
			
			dialogueOptions.Add( WhenI(Ask.EventOpinion)
				.Say("[topic.description]"));
			
			dialogueOptions.Add( WhenI (Ask.Interest ).Say(
				"What's catching your attention these days?", "Any hobbies?"
			));
			
			dialogueOptions.Add( WhenI (Ask.InterestDetail ).Say(
				"Could you tell me more about [topic.interest.name]?"
			));
			
			dialogueOptions.Add( WhenI (Ask.Job).Say("What do you do for a living?"));
			
			dialogueOptions.Add( WhenI(Ask.JobOpinion).Say("Do you like being a [topic.job.name]?", "What's [topic.job.name] like?") );
			
			dialogueOptions.Add( WhenI(Ask.Secret)
				.Say("...what's your secret?") );
			
			// Three Ask.Wellbeing variants keyed on recent history come before the wellbeing-based
			// and plain ones. This one needs my own earlier greeting to them together with
			// AfterTime(10).
			dialogueOptions.Add ( WhenI (Ask.Wellbeing)
				.IfRecent(Tell.Greet).From(Me).To(Them).AfterTime(10)
				.Say("By the way, how are you?", "I didn't get the chance to ask, but how are you doing?" ) );

			// Same condition as the next option plus Within(5), and listed before it, so a very
			// recent "how are you" from them gets the short reply. An older one falls through to
			// the longer wording below.
			dialogueOptions.Add ( WhenI (Ask.Wellbeing)
				.IfRecent(Ask.Wellbeing).From(Them).To(Me).Within(5).Say("Yourself?", "And you?" ) );
			
			dialogueOptions.Add ( WhenI (Ask.Wellbeing)
				.IfRecent(Ask.Wellbeing).From(Them).To(Me).Say("And how are you?", "What about you, how are you doing?", "Yourself?" ) );
			
			// The tone-based openers come after the history-based ones, and the plain list after
			// them serves as the fallback.
			dialogueOptions.Add ( WhenI (Ask.Wellbeing)
				.IfWellbeingIs(Great).Say("How are you on this fine [now.season] [now.timeOfDay]?" ) );
			
			dialogueOptions.Add ( WhenI (Ask.Wellbeing)
				.IfWellbeingIs(Bad).Say("...holding up okay?", "You doing okay?" ) );
			
			dialogueOptions.Add ( WhenI (Ask.Wellbeing)
				.Say( "How are you?",
					  "How goes it?",
					  "How's your day going?",
					  "How's life treating you?")
				);
			
			// Ask.Why lines are chosen by what came just before (secret, insult, joke, secret
			// told, bad or great wellbeing). The bare "Why?" at the end covers anything else.
			dialogueOptions.Add( WhenI (Ask.Why)
				.After(Ask.Secret)
				.Say("Why would you ask something so personal?") );
			dialogueOptions.Add( WhenI (Ask.Why)
				.After(Tell.Insult)
				.Say("Now why would you say something like that?","And what do you mean by that?", "Care to explain what you mean?") );
			dialogueOptions.Add( WhenI (Ask.Why)
				.After(Tell.Joke)
				.Say("...what?","I don't get it.","Apologies, I don't get it.") );
			dialogueOptions.Add( WhenI (Ask.Why)
				.After(Tell.Secret)
				.Say("Why are you telling me this?") );
			dialogueOptions.Add ( WhenI (Ask.Why)
				.After(Tell.Wellbeing)
				.IfWellbeingIs(Bad)
				.Say("Oh no! What happened?") );
			dialogueOptions.Add ( WhenI (Ask.Why)
				.After(Tell.Wellbeing)
				.IfWellbeingIs(Great)
				.Say("That's great! What happened?") );
			dialogueOptions.Add ( WhenI (Ask.Why)
				.Say("Why?") );
			
			// Two After calls, so this needs both StopTopic and Compliment in the history. The
			// next two options drop the second condition step by step, ending at the plain
			// apology.
			dialogueOptions.Add ( WhenI (Tell.Apology)
				.After(Tell.StopTopic)
				.After(Tell.Compliment)
				.Say("Sorry, I wasn't try to make you uncomfortable.") );
			dialogueOptions.Add ( WhenI (Tell.Apology)
				.After(Tell.StopTopic)
				.After(Tell.Flatter)
				.Say("Sorry, I pushed it.") );
			dialogueOptions.Add ( WhenI (Tell.Apology)
				.After(Tell.StopTopic)
				.Say("Sorry, I shouldn't have pushed it.") );
			dialogueOptions.Add ( WhenI (Tell.Apology)
				.Say("I'm sorry.", "My apologies.") );
			
			dialogueOptions.Add ( WhenI (Tell.Birthday)
				.Say("My birthday is [topic.birthday.month] [topic.birthday.day]." ) );
			
			// Each compliment option tests the pattern-matched ReactionTellCompliment's result.
			// Only a reaction of that type with the listed TestResult enables the line, and `is`
			// is false for any other reaction type.
			dialogueOptions.Add ( WhenI (Tell.Compliment)
				.If(Action => Action is ReactionTellCompliment action && action.result == TestResult.FailCritical )
				.Say("You, um... I guess you look nice.","I think this is where I come up with something nice to say about you." ) );
			dialogueOptions.Add ( WhenI (Tell.Compliment)
				.If(Action => Action is ReactionTellCompliment action && action.result == TestResult.Fail )
				.Say("I, um, guess I appreciate you.","I, um, like a lot of things about you.")
				);
			dialogueOptions.Add ( WhenI (Tell.Compliment)
				.If(Action => Action is ReactionTellCompliment action && action.result == TestResult.Success )
				.Say("You look great today.","Nice topper!") );
			dialogueOptions.Add ( WhenI (Tell.Compliment)
				.If(Action => Action is ReactionTellCompliment action && action.result == TestResult.SuccessCritical )
				.Say("You look rather bright today.","I just want you to know that I really look up to and appreciate you.") );
			
			dialogueOptions.Add( WhenI(Tell.EventDetail).Say("[topic.calendarEvent.name] details"));
			dialogueOptions.Add( WhenI(Tell.EventOpinion).Say("[topic.description]"));
			dialogueOptions.Add( WhenI(Tell.EventOpinion)
				.After(Tell.No)
				.Say("Really? I'm surprised. It's all anyone's talking about, and for good reason: it's all a sham.",
				                 "Well, I was shocked, personally. Didn't think it could happen here."));
			
			dialogueOptions.Add( WhenI(Tell.EventOpinion)
				.Say("It's all anyone's talking about, and for good reason: it's all a sham.",
				"I'm shocked, personally. Never thought it'd happen here.",
				"At least we're finally getting some excitement around here.",
				"This'll be real bad for business."));
			
			dialogueOptions.Add ( WhenI (Tell.Family).Say("My family is [topic.family]." ) );
			dialogueOptions.Add ( WhenI (Tell.FavoriteFood).Say("I love [topic.favoriteFood.name].",
			                                                    "I'll eat [topic.favoriteFood.name] whenever I can get it!",
															    "I can't get enough [topic.favoriteFood.name].",
															    "I may have a weakness for [topic.favoriteFood.name].") );
			
			dialogueOptions.Add ( WhenI (Tell.Flatter)
				.If(Action => Action is ReactionTellFlatter action && action.result == TestResult.FailCritical )
				.Say("I cannot help but be awed by your... incredible... grace.",
					 "You are a... radiant... rabbit... in the stew that we call... life?" ) );
			dialogueOptions.Add ( WhenI (Tell.Flatter)
				.If(Action => Action is ReactionTellFlatter action && action.result == TestResult.Fail )
				.Say("I wish others would notice me as they do you.",
					 "You're the envy of [currentLocation.name], and for good reason." ) );
			dialogueOptions.Add ( WhenI (Tell.Flatter)
				.If(Action => Action is ReactionTellFlatter action && action.result == TestResult.Success )
				.Say("You are a sight to behold.",
					 "Ah, glad to meet an oasis in this deserted land.",
					 "You are the star of [currentLocation.name]." ) );
			dialogueOptions.Add ( WhenI (Tell.Flatter)
				.If(Action => Action is ReactionTellFlatter action && action.result == TestResult.SuccessCritical )
				.Say("I am so impressed with you today I border on envy." ) );

			// Location and time greetings are listed before the relationship and worker greetings,
			// so an outdoor greeting at sunrise wins over a generic morning greeting.
			dialogueOptions.Add ( WhenI (Tell.Greet).If((me,other)=>me.IsInDungeon())
				.Say( "Thanks again for saving me.","Shh... they might hear us.","We need to keep moving. They're close." ) );
			
			dialogueOptions.Add ( WhenI (Tell.Greet).If((me,other)=>me.IsAtHome())
				.Say( "Welcome to my home.","Please please, have a seat.","Can I get you anything?","Nice of you to stop by.","What can I do for you?" ) );
			
			dialogueOptions.Add ( WhenI (Tell.Greet).If( (me,other)=>me.IsOutdoors() && Game.Instance.Now.isSunrise() )
			                  .Say( "Sun's up.", "Will you look at that sunrise? Breathtaking.", "I cannot deny, sunrises get me every time.",
				                  "The breeze at dawn has secrets to tell you. Don't go back to sleep.", "Everything starts with a sunrise, but it's what we do before it sets that matters.", "Hold on a moment, let me enjoy this sunrise.",
				                  "Beautiful sunrise over there.", "We've been up so long the sun is up!", "Hmph. Seen one sunrise, seen them all.", "Sunrises all look the same to me.") );

			dialogueOptions.Add ( WhenI (Tell.Greet).If( (me,other)=>me.IsOutdoors() && Game.Instance.Now.isSunset() )
			                                        .Say( "It's getting dark.", "Look at those colors! What a sunset.",
				                                        "This is a surprisingly good spot for a sunset.", "Wow. Now that's a sunset.", "Well there is a clear sign it is getting late.",
				                                        "Every sunset is also a sunrise. It all depends on where you stand.", "When I admire the wonders of a sunset or the beauty of the moon, my soul expands in the worship of the creator.",
				                                        "If your eyes are blinded with worries, you cannot see the beauty of the sunset.", "Oh good, now we'll be out here in the dark." ));
			
			dialogueOptions.Add ( WhenI (Tell.Greet).If( (me,other)=>me.IsOutdoors() && Game.Instance.Now.isNight() )
			                                        .Say( "Lovely stars tonight.", "What do you think the moon is made of?", "You see that shooting star?",
				                                     "Uh-oh. I'm no expert, but the stars do not bode well for us.", "I find this place creepy.", "Listen! Do you smell something?",
				                              "Oooaaaw. I'm getting tired.", "I wonder what holds the moon up there.", "Ever wonder why the moon shrinks and grows?",
				                              "This place is better in the daytime. Trust me.") );
			
			// When currentLocation is null, the ?. chain yields null, and comparing null with the
			// enum is false. The option just fails instead of throwing.
			dialogueOptions.Add ( WhenI(Tell.Greet).If( (me,other)=>me.IsOutdoors() && me.currentLocation?.Environment.environment == BaseEnvironments.Desert )
			                                        .Say( "If we died here, how long do you think before our body would be completely covered in sand?",
				                                        "Hey look, our footprints merged.", "Got anything to drink?",
				                                        "You as thirsty as I am?", "Um, why ARE we here?", "Could you try to find somewhere MORE desolate?" ) );
			
			dialogueOptions.Add ( WhenI(Tell.Greet).If( (me,other)=>me.IsOutdoors() && me.currentLocation?.Environment.environment == BaseEnvironments.Grasslands )
			                                        .Say( "Lovely flowers there.", "I have to relieve myself. Will just be a minute.",
				                                        "Look at that sky!", "That's an odd-looking cloud.", "The insect buzz is really getting on my nerves.",
				                                        "Look! You can see for miles!", "Nice spot you've found.", "Do these berries look poisonous to you?" ) );
			
			// The feature checks use `== true` because Contains behind ?. yields a nullable bool.
			// A null location gives null, which is not true, so the option does not match.
			dialogueOptions.Add ( WhenI(Tell.Greet).If( (me,other)=>me.IsOutdoors() && me.currentLocation?.features.Contains(EnvironmentFeatures.Hill) == true )
			                                        .Say( "Oh look, another hill.", "Phew! That one was a tough climb.", "Wow, you can see for miles from here.", "Look at the sky!", "Lovely spot, here.", "See the exposed rock there? Look at the layers!", "Climbed one hill, you've climbed 'em all. Let's get out of here." ) );
			
			dialogueOptions.Add ( WhenI(Tell.Greet).If( (me,other)=>me.IsOutdoors() && me.currentLocation?.features.Contains(EnvironmentFeatures.Lake) == true )
			                                        .Say( "Nice and quiet here.", "Water is smooth as glass.", "Watch out for those rocks there.") );
			
			dialogueOptions.Add ( WhenI(Tell.Greet).If( (me,other)=>me.IsOutdoors() && me.currentLocation?.features.Contains(EnvironmentFeatures.Mountain) == true )
			                                        .Say( "What a view!", "I don't like thinking about what lives here.", "Well that was an experience. I'm exhausted!", "Careful of that ledge. I'll just be over here. Where it is safe. Very very safe.", "Look at that, majestic!", "You know, being up here makes me feel very small, like in the grand scheme of things.", "It's almost spiritual being up here.", "Please... no more... climbing.", "I need a rest after that.") );
			
			dialogueOptions.Add ( WhenI(Tell.Greet).If( (me,other)=>me.IsOutdoors() && me.currentLocation?.features.Contains(EnvironmentFeatures.Ocean) == true )
			                                        .Say( "I don't feel well.", "Beautiful calm water.", "Why are we out here again?") );
			
			dialogueOptions.Add ( WhenI(Tell.Greet).If( (me,other)=>me.IsOutdoors() && me.currentLocation?.Environment.environment == BaseEnvironments.Plains )
			                                        .Say( "I love this time of year.", "Look at those flowers! Beautiful!",
				                                        "You know those reddish bushes only grow in this area. I hear it has to do with the moisture.") );
			
			dialogueOptions.Add ( WhenI(Tell.Greet).If( (me,other)=>me.IsOutdoors() && me.currentLocation?.Environment.environment == BaseEnvironments.Bog )
			                                        .Say( "Watch for snakes!", "Miserably depressing? Definitely. But it's the smell that really puts it over the top.",
				                                        "I can't see in this blasted fog!", "Are you not as bothered by these blasted bugs as I am?!",
				                                        "Why are we here? Really!", "I didn't know you'd lead us to the middle of a swamp.", "What possible purpose is there to staying here?",
						"This place creeps me out.", "I'm covered in mud, soaked to the bone, and covered in bug bites. Happy?!" ) );
			
			dialogueOptions.Add ( WhenI(Tell.Greet).If( (me,other)=>me.IsOutdoors() && me.currentLocation?.Environment.environment == BaseEnvironments.Tundra )
			                                        .Say( "I'm cold.", "Do you think its weird beavers build dams? 'Hey joe, whatcha gonna do after building that there dam?' 'Why, build another I suppose!'", "I didn't know it could get so cold.", "Notice how the wind erases our footprints?" ) );

			dialogueOptions.Add ( WhenI(Tell.Greet).If( (me,other)=>me.relationships[other].IsAmbivalent()).IfRecent( Tell.Greet ).From(Me).To(Them).Not()
			                         .If((me)=>SystemConversation.Instance.IsCharacterWorker(me) && me.Get<Job>(Facts.job) is JobMerchantOutfitter)
			                                        .Say( "I used to be an adventurer. Until I took an arrow to the knee.", "Ah how I'd like to join you out there.", "If it's dank, dark, or stinking I have what you'll need." ) );
			dialogueOptions.Add ( WhenI(Tell.Greet).If( (me,other)=>me.relationships[other].IsAmbivalent()).IfRecent( Tell.Greet ).From(Me).To(Them).Not()
			                         .If((me)=>SystemConversation.Instance.IsCharacterWorker(me) && me.Get<Job>(Facts.job) is JobHealer)
			                                        .Say( "Welcome traveller to our sanctuary of peace and healing.", "What ails you my friend?", "Let this be a time of refreshing." ) );
			dialogueOptions.Add ( WhenI(Tell.Greet).If( (me,other)=>me.relationships[other].IsAmbivalent()).IfRecent( Tell.Greet ).From(Me).To(Them).Not()
			                         .If((me)=>SystemConversation.Instance.IsCharacterWorker(me) && me.Get<Job>(Facts.job) is JobSlaver)
			                                        .Say( "Make it quick, I think I was followed.", "Come by the pens sometime, I'll show you someone special.", "What have you got?" ) );
			dialogueOptions.Add ( WhenI(Tell.Greet).If( (me,other)=>me.relationships[other].IsAmbivalent()).IfRecent( Tell.Greet ).From(Me).To(Them).Not()
			                         .If((me)=>SystemConversation.Instance.IsCharacterWorker(me) && me.Get<Job>(Facts.job) is JobMayor)
			                                        .Say( "You have four minutes.", "You have my attention.", "I hear you have some business to discuss?" ) );
			dialogueOptions.Add ( WhenI(Tell.Greet).If( (me,other)=>me.relationships[other].IsAmbivalent()).IfRecent( Tell.Greet ).From(Me).To(Them).Not()
			                         .If((me)=>SystemConversation.Instance.IsCharacterWorker(me) && me.Get<Job>(Facts.job) is JobConclaveChapterHead)
			                                        .Say( "Welcome, seeker of knowledge.", "Welcome, stranger. Do not overstay.", "How may I direct you?" ) );
			dialogueOptions.Add ( WhenI(Tell.Greet).If( (me,other)=>me.relationships[other].IsAmbivalent()).IfRecent( Tell.Greet ).From(Me).To(Them).Not()
			                         .If((me)=>SystemConversation.Instance.IsCharacterWorker(me) && me.Get<Job>(Facts.job) is JobShipCaptain)
			                                        .Say( "Looking to hire a ship?", "Be quick, I have a ship to prepare.", "You have business with me?" ) );
			
			// Same conditions without the job class test. Sitting after the job-specific entries,
			// it catches workers whose job matched none of them.
			dialogueOptions.Add ( WhenI(Tell.Greet).If( (me,other)=>me.relationships[other].IsAmbivalent()).IfRecent( Tell.Greet ).From(Me).To(Them).Not()
			                         .If((me)=>SystemConversation.Instance.IsCharacterWorker(me))
			                                        .Say( "Welcome to [location.name], traveler.", "Welcome! Anything you need, I'm here to serve!", "[location.name] welcomes you." ) );

			// A worker greeting a casual friend by first name. It is reached only when the
			// ambivalent-stranger entries above did not match first.
			dialogueOptions.Add ( WhenI(Tell.Greet).If( (me,other)=>me.relationships[other].IsCasualFriend() )
			                         .If((me)=>SystemConversation.Instance.IsCharacterWorker(me))
			                                        .Say( "Welcome back! Good to see you again!", "Welcome, [you.firstname].", "Great to see you again, [you.firstname].", "Welcome back, [you.firstname]." ) );
			
			// Listed before the repeated-greeting entries just below. Whenever it is valid, a
			// worker gets these lines, because the first valid option wins.
			dialogueOptions.Add (WhenI(Tell.Greet).If((me)=>SystemConversation.Instance.IsCharacterWorker(me))
				.Say("Can I help you?", "How may I be of service?", "What can I do for you?" ) );
			
			dialogueOptions.Add (WhenI(Tell.Greet).If((me)=>SystemConversation.Instance.IsCharacterWorker(me)).IfRecent(Tell.Greet).From(Me).To(Them)
				.Say("Anything else I can help you with?", "How else can I help?", "Can I help you?", "Yes?", "Something else?", "Forgot something?" ) );
			dialogueOptions.Add (WhenI(Tell.Greet).IfRecent(Tell.Greet).From(Me).To(Them)
				.Say("Yes?", "Something else?", "Forgot something?" ) );
			dialogueOptions.Add (WhenI(Tell.Greet).IfRecent(Tell.Greet).From(Them).To(Me)
				.Say( "Greetings to you too, [you.firstName]." ) );
			
			// The time-of-day greetings, then the enemy greeting, then the unconditional list at
			// the end as the final fallback for Tell.Greet.
			dialogueOptions.Add (WhenI(Tell.Greet).If(() => Game.Instance.Now.isMorning())
				.Say("Good morrow.", "Good day.", "Morning." ) );

			dialogueOptions.Add (WhenI(Tell.Greet).If(() => Game.Instance.Now.isEvening())
				.Say("Good evening.", "Evening." ) );
			
			dialogueOptions.Add (WhenI(Tell.Greet).If((me,other)=>me.relationships[other].IsEnemy)
				.Say("...[you.name].", "Oh. It's you.", "...well met.") );
			
			dialogueOptions.Add (WhenI(Tell.Greet)
				.Say("Well met.", "What ho!", "Good day.", "Hail fellow.", "Greetings.", "Why hello there.", "Good tidings.") );
			
			dialogueOptions.Add ( WhenI (Tell.Introduce)
				.Say("I'm [name].", "My name is [name].", "I am [fullname]." ) );
			
			dialogueOptions.Add( WhenI (Tell.Insult)
				.After(Tell.Flatter)
				.Say( "If you don't believe what you say, don't expect others to.", "Did you honestly think that would work?", "Now I know you are a self-interested liar."
				) );
			dialogueOptions.Add( WhenI (Tell.Insult)
				.After(Tell.Joke)
				.Say( "You have offended me.", "That joke is terrible! Just wretched!" ) );
			dialogueOptions.Add( WhenI (Tell.Insult)
				.After(Ask.Why)
				.Say( "I don't think you're mature enough to hear it.", "I wouldn't trust someone like you with that information."  ) );
			dialogueOptions.Add( WhenI (Tell.Insult)
				.Say("<shout>You twat.</shout>", "<shout>Idiot.</shout>", "<shout>Moron!</shout>","<shout>Fie upon you!</shout>"
				) );
			
			dialogueOptions.Add ( WhenI(Tell.Interest).Say("I'm interested in [topic.interest.name].",
			                                               "I really like [topic.interest.name]." ) );
			dialogueOptions.Add ( WhenI(Tell.InterestDetail).Say("So, (details about [topic.interest.name])." ) );
			// Listed before the generic job line, so a null job never reaches the line that reads
			// [topic.job.name]. The cast uses `as`, so the test reads job from the ReactionTellJob
			// the option receives.
			dialogueOptions.Add (WhenI(Tell.Job).If((r)=>(r as ReactionTellJob).job == null ).Say(
				"I am an independent free thinking free living citizen of this fine town.",
				"I'm between jobs.",
				"I don't have one.",
				"I don't see the purpose of a job."
				) );
			dialogueOptions.Add (WhenI(Tell.Job).Say( "I'm a [topic.job.name]." ) );
			
			dialogueOptions.Add(WhenI(Tell.JobOpinion).Say("I hate it.", "I love it.", "Never a dull moment.", "I really enjoy it."));
			
			// Refusal after being asked for a secret comes first. The bare "No." pair handles
			// every other Tell.No.
			dialogueOptions.Add( WhenI(Tell.No).After(Ask.Secret).Say("Come again? No, no.", "No, I will not share that with you.", "No way."));
			dialogueOptions.Add( WhenI(Tell.No).Say("Nope.", "No."));
			
			dialogueOptions.Add( WhenI(Tell.ReasonHere).Say("[topic.reasonHere]."));
			
			dialogueOptions.Add( WhenI(Tell.Reputation).Say("People generally [reputation] me."));
			
			dialogueOptions.Add ( WhenI(Tell.RecentMemory).Say("[topic.memory]" ) );
			
			dialogueOptions.Add ( WhenI(Tell.Secret).Say("My secret is [topic.secret.name].") );
			
			dialogueOptions.Add ( WhenI(Tell.Skills).Say("My top skills are [topSkills].") );
			
			// Flattery-specific ways to shut a topic down come before the generic
			// change-of-subject lines.
			dialogueOptions.Add( WhenI (Tell.StopTopic)
				.After(Tell.Flatter)
				.Say("Please stop.",
					 "I am not impressed.",
					 "Cease your flattery.",
					 "I would accept that if you were genuine.",
				"Save your flattery for someone more gullible.",
				"That's quite enough.",
					 "Don't push your luck." ) );
			dialogueOptions.Add( WhenI (Tell.StopTopic)
				.Say("I don't want to talk about it.","...can we talk about something else?",
				     "I'd rather we change the subject." ) );
			
			dialogueOptions.Add ( WhenI (Tell.Sympathy)
				.After(Tell.Flatter)
				.Say("I pity you.",
					 "No, no, you needn't do that with me." ) );
			dialogueOptions.Add ( WhenI (Tell.Sympathy).Say("I'm so sorry to hear that.","Well, I hope things get better for you.","That's a real shame..") );
			
			dialogueOptions.Add( WhenI (Tell.Thanks)
				.After(Tell.Apology)
				.Say("...I appreciate it.", "Thank you.") );
			
			dialogueOptions.Add( WhenI (Tell.Thanks)
				.After(Tell.Compliment)
				.Say("Thank you, that's so sweet!",
					 "I appreciate the compliment.","Thanks, I appreciate that.","Please, you are too kind.","Thanks!","How kind of you to say so.","And I could say the same of you, my friend.") );
			dialogueOptions.Add ( WhenI (Tell.Thanks)
				.After(Tell.Flatter)
				.Say("Well! Flattery will get you <i>everywhere</i> my friend!", "Please, you are too kind.", "Oh! You flatter me!", "I agree!", "Why don't more people speak this way to me?") );
			
			dialogueOptions.Add( WhenI (Tell.Thanks)
				.After(Ask.Why)
				.Say("Thank you for showing so much interest!","I appreciate you asking!") );
			dialogueOptions.Add( WhenI (Tell.Thanks).Say("Thank you!", "I appreciate it.", "Much appreciated.") );
			
			dialogueOptions.Add( WhenI (Tell.Wellbeing)
				.IfWellbeingIs(Bad)
				.Say("Miserable.","Awful.","I'm feeling really depressed today, actually.","Terrible.","I hate to admit it, but I'm feeling awful today.") );
			dialogueOptions.Add( WhenI (Tell.Wellbeing)
				.IfWellbeingIs(Great)
				.Say("I'm doing great!","Great!","Wonderful!","Fantastic!","Swimmingly!") );
			dialogueOptions.Add( WhenI (Tell.Wellbeing)
				.Say("Fine.","Doing alright.") );
			
			// Two After conditions: an explanation given after being asked why about one's own
			// wellbeing. The line reads straight from the memory token.
			dialogueOptions.Add( WhenI (Tell.Why)
				.After(Ask.Why).After(Tell.Wellbeing)
				.Say("[topic.memory.summaryFirstPerson]") );  // memory's why
			dialogueOptions.Add( WhenI (Tell.Why)
				.Say("I couldn't tell you.") );
			
			
			dialogueOptions.Add( WhenI (Tell.Yes).Say("Of course.", "Yes.", "Absolutely.") );
			
			return dialogueOptions;
		}

		public static void AddCustomConversation(Character character)
		{
			List<Tuple<string, object>> hidden = new List<Tuple<string, object>>();
			
			hidden.Add(new Tuple<string, object>("[noble]'s [celebration] is in [num] days and they just now inform me they want a special blend! Blasted nobles! If successful, this could raise my standing with many of the wealthy and notable. Could even make it a regular mix. If not, I'll be disgraced and could lose a lot of business.", null));
			hidden.Add(new Tuple<string, object>("There is much to do!I need you to visit [vinter] in [town] and bring back a barrel of [his] [type] grapes. I'll give you a cut of the profits. But I need it in [duedate] days.", new List<Tuple<string, object>>() ));
			
			foreach (var line in hidden)
			{
			}
			
			Trait.WhenI(Tell.Yes).Say("Of course.", "Yes.", "Absolutely.");
		}

		/// <summary>
		/// Returns the name set by Init, the full type name unless overridden.
		/// </summary>
		public override string ToString()
		{
			return name;
		}

		/// <summary>
		/// A new list on every read, so a caller that changes the returned list does not affect
		/// later reads.
		/// </summary>
		public virtual List<string> ContextTags
		{
			get { return new List<string>()
				{
					"trait"
				}; }
		}

		// Data context
		public List<string> GetRequiredTags()
		{
			// Same single tag as ContextTags, also rebuilt on each call.
			return new List<string>()
			{
				"trait"
			};
		}
		
		/// <summary>
		/// Short names used inside the rule builders. Anything is the base Reaction type, for
		/// options meant to apply to whatever the character says. These fields are static
		/// initializers declared above traits, so they already hold their values while traits
		/// builds instances and their trees.
		/// </summary>
		public static readonly System.Type Anything = typeof( Reaction );
		public static readonly System.Type Pleasure = typeof( ReactionExclaimPleasure );
		public static readonly System.Type Shock = typeof( ReactionExclaimShock );
		public static readonly System.Type Wait = typeof( ReactionExclaimWait );
		/// <summary>
		/// ActorType values used by From and To in the builders to say whose reaction a condition
		/// looks at.
		/// </summary>
		public static readonly ActorType Me = ActorType.Me;
		public static readonly ActorType Them = ActorType.Other;
		public static readonly ActorType Anybody = ActorType.Any;
		public static readonly ActorType Nobody = ActorType.None;
		public static readonly ActorType InitialSource = ActorType.InitialSource;
		public static readonly ActorType InitialTarget = ActorType.InitialTarget;

		/// <summary>
		/// Wellbeing levels passed to IfWellbeingIs and IfDeliveryWellbeingIs. IsWellbeingMatch
		/// gives them their meaning.
		/// </summary>
		public static readonly WellbeingType Bad = WellbeingType.Bad;
		public static readonly WellbeingType Great = WellbeingType.Great;

		/// <summary>
		/// Nested groups give the rule tables a verb vocabulary (Do, Exclaim, Ask, Tell). Each name
		/// maps to the Reaction subclass that a builder condition or response refers to.
		/// </summary>
		public static class Do
		{
			public static readonly System.Type Attack = typeof( ReactionDoAttack );
			public static readonly System.Type Duel = typeof( ReactionDoDuel );
			public static readonly System.Type Enter = typeof( ReactionDoEnter );
			public static readonly System.Type Leave = typeof( ReactionDoLeave );
			public static readonly System.Type GiveGift = typeof( ReactionDoGiveGift );
		}
		
		/// <summary>
		/// Reactions with no content, used as AndWait arguments and as WhenI keys for one-line
		/// responses.
		/// </summary>
		public static class Exclaim
		{
			public static readonly System.Type Humor = typeof( ReactionExclaimHumor );
			public static readonly System.Type Pleasure = typeof( ReactionExclaimPleasure );
			public static readonly System.Type Shock = typeof( ReactionExclaimShock );
			public static readonly System.Type Silence = typeof( ReactionExclaimSilence );
		}
		
		/// <summary>
		/// Question reaction types. Each pairs with a Tell answer in the rule tree, e.g. Ask.Job
		/// answered by Tell.Job.
		/// </summary>
		public static class Ask
		{
			public static readonly System.Type EventDetail = typeof( ReactionAskEventDetail );
			public static readonly System.Type EventKnow = typeof( ReactionAskEventKnow );
			public static readonly System.Type EventOpinion = typeof( ReactionAskEventOpinion );
			public static readonly System.Type Info = typeof( ReactionAskInfo );
			public static readonly System.Type Interest = typeof( ReactionAskInterest );
			public static readonly System.Type InterestDetail = typeof( ReactionAskInterestDetail );
			public static readonly System.Type Job = typeof( ReactionAskJob );
			public static readonly System.Type JobHelp = typeof( ReactionAskJobHelp );
			public static readonly System.Type JobOpinion = typeof( ReactionAskJobOpinion );
			public static readonly System.Type News = typeof( ReactionAskNews );
			public static readonly System.Type Secret = typeof( ReactionAskSecret );
			public static readonly System.Type Wellbeing = typeof( ReactionAskWellbeing );
			public static readonly System.Type Why = typeof( ReactionAskWhyAction );
		}
		
		/// <summary>
		/// Statement reaction types, used both as things a branch listens to and as responses it
		/// queues.
		/// </summary>
		public static class Tell
		{
			public static readonly System.Type Apology = typeof( ReactionTellApology );
			public static readonly System.Type Birthday = typeof( ReactionTellBirthday );
			public static readonly System.Type Compliment = typeof( ReactionTellCompliment );
			public static readonly System.Type EventDetail = typeof( ReactionTellEventDetail );
			public static readonly System.Type EventOpinion = typeof( ReactionTellEventOpinion );
			public static readonly System.Type Family = typeof( ReactionTellFamily );
			public static readonly System.Type FavoriteFood = typeof( ReactionTellFavoriteFood );
			public static readonly System.Type Flatter = typeof( ReactionTellFlatter );
			public static readonly System.Type Greet = typeof( ReactionTellGreet );
			public static readonly System.Type HasGift = typeof( ReactionTellHasGift );
			public static readonly System.Type Insult = typeof( ReactionTellInsult );
			public static readonly System.Type Interest = typeof( ReactionTellInterest );
			public static readonly System.Type InterestDetail = typeof( ReactionTellInterestDetail );
			public static readonly System.Type Introduce = typeof( ReactionTellIntroduce );
			public static readonly System.Type Job = typeof( ReactionTellJob );
			public static readonly System.Type JobQuest = typeof( ReactionTellJobQuest );
			public static readonly System.Type JobOpinion = typeof( ReactionTellJobOpinion );
			public static readonly System.Type Joke = typeof( ReactionTellJoke );
			public static readonly System.Type No = typeof( ReactionTellNo );
			public static readonly System.Type ReasonHere = typeof( ReactionTellReasonHere );
			public static readonly System.Type RecentMemory = typeof( ReactionTellRecentMemory );
			public static readonly System.Type Reputation = typeof( ReactionTellReputation );
			public static readonly System.Type Secret = typeof( ReactionTellSecret );
			public static readonly System.Type Skills = typeof( ReactionTellSkills );
			public static readonly System.Type StopTopic = typeof( ReactionTellStopTopic );
			public static readonly System.Type Sympathy = typeof( ReactionTellSympathy );
			public static readonly System.Type Thanks = typeof( ReactionTellThanks );
			public static readonly System.Type Wellbeing = typeof( ReactionTellWellbeing );
			public static readonly System.Type Why = typeof( ReactionTellWhyAction );
			public static readonly System.Type Yes = typeof( ReactionTellYes );
		}


		/// <summary>
		/// If the save system already has an id for this instance, that id is returned. Several
		/// characters holding the same shared trait then point to one row instead of each writing a
		/// copy. Only myTraitType is stored: the adjustment dictionaries and name are not written,
		/// and are taken from the instance in traits on load.
		/// </summary>
		public virtual ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			TraitDataRow row = new TraitDataRow();
			GameSaveSystem.SaveRow(row, this);
			row.traitType = myTraitType;
			
			return row.id;
		}

		/// <summary>
		/// Adds the stat buff when a save is loaded. Because the instance is shared, the buff is
		/// added only the first time a load resolves to this trait.
		/// </summary>
		public virtual void FillReference(BaseDataRow row)
		{
			if (buffsSetup) return;
			buffsSetup = true;
			// The flag is already set, so even if both adjustment dictionaries are empty now and
			// filled later, a later load will not add the buff.
			SetupBuffs();
		}
		
		/// <summary>
		/// Save row carrying only the trait type. Extract maps it back to a shared instance rather
		/// than creating a new Trait.
		/// </summary>
		public class TraitDataRow : BaseDataRow
		{
			public TraitType traitType;

			public TraitDataRow()
			{
				// Every new row takes a fresh id from the save system when it is constructed.
				this.id = GameSaveSystem.GetNextId();
				// Records the row's own class name as its row type.
				this.rowType = typeof(TraitDataRow).ToString();
			}

			public override ISaveable Extract()
			{
				// Returns the shared instance for the saved type, e.g. TraitType.TraitFunny
				// resolves to the same TraitFunny object on every load. The Dictionary indexer
				// throws KeyNotFoundException for a type not registered below.
				return traits[traitType];
			}
		}

		/// <summary>
		/// One instance per TraitType, built during Trait's static initialization. Each constructor
		/// runs SetupCaches unless a load is in progress, so this initializer relies on the cache
		/// dictionaries and the actor and wellbeing aliases above it already being assigned. Adding
		/// a new trait type requires an entry here, or saves of it cannot be resolved by Extract.
		/// </summary>
		public static Dictionary<TraitType, Trait> traits = new Dictionary<TraitType, Trait>()
		{
		{TraitType.TraitAmbitious, new TraitAmbitious()},
		{TraitType.TraitAttractive, new TraitAttractive()},
		{TraitType.TraitClever, new TraitClever()},
		{TraitType.TraitConfident, new TraitConfident()},
		{TraitType.TraitCrafty, new TraitCrafty()},
		{TraitType.TraitEasygoing, new TraitEasygoing()},
		{TraitType.TraitExample, new TraitExample()},
		{TraitType.TraitFlirty, new TraitFlirty()},
		{TraitType.TraitFunny, new TraitFunny()},
		{TraitType.TraitHesitant, new TraitHesitant()},
		{TraitType.TraitIntense, new TraitIntense()},
		{TraitType.TraitPlayful, new TraitPlayful()},
		{TraitType.TraitReserved, new TraitReserved()},
		{TraitType.TraitSelfless, new TraitSelfless()},
		{TraitType.TraitSerious, new TraitSerious()},
		{TraitType.TraitSimple, new TraitSimple()},
		{TraitType.TraitStoic, new TraitStoic()},
		{TraitType.TraitUnique, new TraitUnique()},
		{TraitType.TraitVirtuous, new TraitVirtuous()},
		};

		// Check if WellbeingType is supplied and if its true in regards to Wellbeing
		public static bool IsWellbeingMatch(WellbeingType wellbeingType, Wellbeing wellbeing)
		{
			// Any matches every wellbeing. Bad matches every level below Fine. Great matches
			// every level above Fine. Every other pairing, including Fine itself, returns false.
			if (wellbeingType == WellbeingType.Any)
				return true;
			// Relies on the enum's numeric order: Bad matches any level whose underlying value is
			// below Fine, and Great any level above it. A level below Fine checked against Great
			// falls through to false.
			if (wellbeing < Wellbeing.Fine
			    && wellbeingType == WellbeingType.Bad  )
				return true;
			if( wellbeing > Wellbeing.Fine &&
			    (wellbeingType == WellbeingType.Great) )
				return true;

			return false;
		}

		/// <summary>
		/// ListenTo(X) is just a new branch with IfRightAfter(X) already applied. Every further
		/// call in a rule's chain adds to that same branch.
		/// </summary>
		public static ReactionBranch ListenTo( Type type )
		{
			var branch = new ReactionBranch();
			branch.IfRightAfter( type );
			return branch;
		}
		/// <summary>
		/// WhenI(X) is just a new option with After(X) already applied. A chained After, such as
		/// WhenI(Tell.Why).After(Ask.Why), adds a second condition to the same option.
		/// </summary>
		public static ReactionDialogueOption WhenI(Type type)
		{
			var opt = new ReactionDialogueOption();
			opt.After( type );
			return opt;
		}
	}
}
