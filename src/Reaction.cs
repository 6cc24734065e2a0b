/*
 * Base class for an action a character takes, optionally toward a target, chained through
 * reactionTo to the action it answers. Subclasses set their own fields and topic tags in Init and
 * override the description, effect and save methods. GetParsedDialogue fills bracketed tags in
 * their text by walking from the speaker, the target, the current date or a topic through a shared
 * static tag table. Delivery and ReactionDataRow store references as row ids, which FillReference
 * turns back into objects.
 */
using System;
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
public abstract class Reaction : Defiance.SaveSystem.ISaveable
{
	/// <summary>
	/// Holds a wellbeing value, an impetus, a force flag and a list of traits, attached to a
	/// reaction through its delivery field.
	/// </summary>
	public class Delivery : Defiance.SaveSystem.ISaveable
	{
		public Wellbeing wellbeing;
		public float impetus = 0f;
		public bool force = false;

		public List<Trait> traits = new List<Trait>();

		#region Serialization

		public class DataRow: Defiance.SaveSystem.BaseDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof( DataRow ).ToString();
			}

			public int wellbeing;
			public float impetus;
			public bool force;

			public List<ulong> traits = new List<ulong>();


			public override Defiance.SaveSystem.ISaveable Extract()
			{
				// Extract restores only the scalar fields, turning the stored int back into
				// Wellbeing. Traits stay empty until FillReference resolves their saved ids.
				return new Delivery
				{
					wellbeing = (Wellbeing)wellbeing,
					impetus = impetus,
					force = force,
				};
			}
		}

		public virtual ulong CreateDataRow()
		{
			if ( GameSaveSystem.visitedObjects.ContainsKey( this ) )
			{
				return GameSaveSystem.visitedObjects[this];
			}

			DataRow row = new DataRow();
			GameSaveSystem.SaveRow( row, this );
			row.wellbeing = (int)this.wellbeing;
			row.impetus = this.impetus;
			row.force = this.force;
			row.traits.ToID(this.traits);

			return row.id;
		}

		public virtual void FillReference(Defiance.SaveSystem.BaseDataRow row)
		{
			DataRow data = row as DataRow;
			this.traits.ToReferencedObject(data.traits);
		}
		#endregion
	}

	public float duration = 1;
	public Location location;
	public WorldDate time;
	public Reaction reactionTo;
	public Character character;
	public Character target;
	public Delivery delivery;
	public virtual void Init() { }

	/// <summary>
	/// Per-instance tags that subclasses add in Init. GetParsedDialogue reads them only right after
	/// a leading topic segment, and passes the speaker as the payload.
	/// </summary>
	public Dictionary<string, Func<object, object>> tagsTopic = new Dictionary<string, Func<object, object>>();

	/// <summary>
	/// Each tag casts its payload to the types it knows and yields null for anything else, so a
	/// wrong type ends a dialogue lookup as NULL. The name tag tries its types in order and returns
	/// the first non-null name.
	/// </summary>
	static private readonly Dictionary<string, Func<object, object>> tags = new Dictionary<string, Func<object, object>>()
	{
		{ "name", payload => (payload as Building)?.name ?? (payload as CalendarEvent)?.title ?? (payload as Character)?.FullName ?? (payload as Family)?.ToString() ?? (payload as Interest)?.name ?? (payload as Job)?.Name ?? (payload as Joke)?.name ?? (payload as Location)?.name ?? (payload as Recipe)?.name ?? (payload as Secret)?.type.ToSpacedString() ?? (payload as Town)?.name },
		{ "location", payload => (payload as Memory)?.location ?? (payload as Reaction)?.location ?? (payload as Character)?.currentLocation },
		{ "bestFriend", payload => (payload as Character)?.GetFriendWhoCaresAboutMe() },
		{ "birthDate", payload => (payload as Character)?.Get<WorldDate>(Facts.birth)?.ToString() },
		{ "father", payload => (payload as Character)?.Father() },
		{ "favoriteFood", payload => (payload as Character)?.Get<Recipe>(Facts.favoriteFood)?.name },
		{ "firstName", payload => (payload as Character)?.FirstName },
		{ "following", payload => (payload as Character)?.following },
		{ "fullName", payload => (payload as Character)?.FullName },
		{ "genderByAge", payload => (payload as Character)?.GenderByAge },
		{ "handed", payload => payload is Character c ? (c.Get<bool>(Facts.handedness) ? "right" : "left") : null },
		{ "hometown", payload => (payload as Character)?.Hometown },
		{ "job", payload => (payload as Character)?.Get<Job>(Facts.job) },
		{ "lastName", payload => (payload as Character)?.LastName},
		{ "mother", payload => (payload as Character)?.Mother()},
		{ "nextBirthday", payload => (payload as Character)?.NextBirthday?.ToString()},
		{ "pronoun", payload => (payload as Character)?.Pronoun},
		{ "pronounObject", payload => (payload as Character)?.PronounObject},
		{ "pronounPossessive", payload => (payload as Character)?.PronounPossessive},
		{ "reputation", payload => (payload as Character)?.GetReputationName()},
		{ "spouse", payload => (payload as Character)?.Spouse()},
		{ "topSkills", payload => (payload as Character)?.GetTopSkills()},
		{ "year", payload => (payload as WorldDate)?.Year.ToString()},
		{ "month", payload => (payload as WorldDate)?.MonthName() },
		{ "season", payload => (payload as WorldDate)?.Season.ToString()},
		{ "day", payload => (payload as WorldDate)?.Day.ToString()},
		{ "weekday", payload => (payload as WorldDate)?.DayOfWeekFullname()},
		{ "date", payload => (payload as WorldDate)?.DayOfMonthWithSuffix()},
		{ "timeOfDay", payload => (payload as WorldDate)?.MorningAfternoonNight},
		{ "telling", payload => (payload as Joke)?.telling},
		{ "character", payload => (payload as Reaction)?.character },
		{ "target", payload => (payload as Reaction)?.target },
		{ "reactionTo", payload => (payload as Reaction)?.reactionTo },
		{ "worldDate", payload => (payload as Memory)?.date},
		{ "whoBy", payload => (payload as Memory)?.whoBy},
		{ "whoTo", payload => (payload as Memory)?.whoTo},
		{ "summaryFirstPerson", payload => (payload as Memory)?.Summary(true)},
		{ "summary3rdPerson", payload => (payload as Memory)?.Summary(false)},
		{ "workplace", payload => (payload as Job)?.workplace},
		{ "requiredIngredients", payload => (payload as Recipe)?.requiredIngredients},
		{ "oneOfTheseIngredients", payload => (payload as Recipe)?.oneOfTheseIngredients},
		{ "rarity", payload => (payload as Recipe)?.rarity.ToSpacedString()},
		{ "makes", payload => (payload as Recipe)?.makes.DisplayName},
		{ "makesQty", payload => (payload as Recipe)?.makesQty.ToString()},
		{ "population", payload => (payload as Town)?.currentPopulation},
	};

	public string GetParsedDialogue(string text)
	{
		var builder = new System.Text.StringBuilder();
		// Replaces every bracketed tag with text. The content between the brackets is split on
		// dots. A leading you, now or topic segment picks the start object; otherwise the speaker
		// is the start. Each later segment is then looked up in tags. Example: for
		// [topic.calendarEvent.name], the walk starts from the calendarEvent topic, and name gives
		// the event title, which replaces the whole tag.
		return System.Text.RegularExpressions.Regex.Replace(text,
			"\\[([^\\]]+)\\]",
			match =>
			{
				builder.Clear();
				builder.Append(match.Value);
				builder.Remove(0, 1);
				builder.Remove(builder.Length - 1, 1);
				var split = builder.ToString().Split('.');

				// Possible options:
				object target = character;
				int i1 = 0;
				if (split[i1] == "you")
				{
					target = this.target;
					i1++;
				} else if (split[i1] == "now")
				{
					target = Game.Instance.Now;
					i1++;
				} else if (split[i1] == "topic")
				{
					i1++;
					// An unknown topic name leaves the tag text unchanged.
					if (!tagsTopic.ContainsKey( split[i1] ) ) { return match.Value; }

					target = tagsTopic[split[i1]](target);
					i1++;
				}

				// Unknown segments are skipped without changing target. The walk stops at the
				// first string, even if segments remain, and at the first null, which is written
				// as NULL.
				for (int i2 = split.Length; i1 < i2; i1++)
				{
					if (tags.ContainsKey(split[i1]))
					{
						target = tags[split[i1]](target);
					}

					if (target == null) { return "NULL"; }
					if (target is string txt) { return txt; }
				}

				// Reached when all segments are used and the result is still not a string, as with
				// a Character for [you]; the original bracketed text then stays.
				return target as string ?? match.Value;
			});
	}

	/// <summary>
	/// characters involved in this interaction, not necessarily who the reaction is about. This will largely be used to
	/// determine what types of memories are made.
	/// </summary>
	/// <returns>A list of chracters relevant to this reaction</returns>
	public virtual List<Character> GetRelevantCharacters()
	{
		var charList = new List<Character>{character};
		if (target != null) {charList.Add(target);}
		return charList;
	}

	public virtual string GetDescriptionGroup()
	{
		return this.GetType().ToString();
	}

	public virtual string GetDescription()
	{
		return this.GetType().ToString();
	}

	public virtual string GetLogText()
	{
		return null;
	}

	public virtual void OnDo()
	{

	}

	public virtual Dictionary<string, Action> GetPrepStep(int id)
	{
		// The base class returns no prep step for any id.
		return id switch
		{
			_ => null,
		};
	}

	public static Reaction GetLastReactionFromCharacter(Reaction action, Character character)
	{
		// Walks back through reactionTo, starting with action itself, and returns the first
		// reaction whose character matches, or null when the chain ends. Example: with r3
		// answering r2, which answers r1, a search from r3 for r2's speaker returns r2 unless r3
		// has that same speaker.
		var r = action;
		while ( r != null )
		{
			if ( r.character == character ) {
				return r;
			}
			r = r.reactionTo;
		}

		return null;
	}

	public virtual ReactionEffects CalculateReactionEffects(int roll, Stat stat)
	{
		return null;
	}
	public virtual void ApplyReactionEffects(ReactionEffects reactionEffects)
	{
		// Records a ConversationTopic interaction on the target, named after the runtime class,
		// with the speaker and the relationship and wellbeing changes. Both target and
		// reactionEffects must be non-null.
		target.Interact( MemoryType.ConversationTopic, GetType().Name, character, reactionEffects.relationshipChange,
			wellbeingEffect: reactionEffects.wellbeingChange );
	}

	public virtual ReactionEffectRange GetReactionEffectRange()
	{
		return new ReactionEffectRange();
	}

	#region Serialization

	/// <summary>
	/// Shared row for reaction subclasses. SetBaseReactionRow saves each reference by calling its
	/// CreateDataRow and stores 0 for null. SetBaseReaction restores only duration, because
	/// FillReference fills the references afterwards.
	/// </summary>
	public abstract class ReactionDataRow: Defiance.SaveSystem.BaseDataRow
	{
		public float duration;
		public ulong location;
		public ulong time;
		public ulong reactionTo;
		public ulong character;
		public ulong target;
		public ulong delivery;

		public virtual void SetBaseReaction(Reaction reaction)
		{
			reaction.duration = this.duration;
		}

		public virtual void SetBaseReactionRow(Reaction reaction)
		{
			this.duration = reaction.duration;
			this.location = reaction.location?.CreateDataRow() ?? 0;
			this.time = reaction.time?.CreateDataRow() ?? 0;
			this.reactionTo = reaction.reactionTo?.CreateDataRow() ?? 0;
			this.character = reaction.character?.CreateDataRow() ?? 0;
			this.target = reaction.target?.CreateDataRow() ?? 0;
			this.delivery = reaction.delivery?.CreateDataRow() ?? 0;
		}
	}

	/// <summary>
	/// The base class writes no row and returns 0; subclasses that have their own DataRow override
	/// this.
	/// </summary>
	public virtual ulong CreateDataRow()
	{
		return 0;
	}

	public virtual void FillReference(Defiance.SaveSystem.BaseDataRow row)
	{
		// Requires a ReactionDataRow. Each stored id is looked up and cast, so an object of
		// another type gives null.
		ReactionDataRow data = row as ReactionDataRow;
		location = GameSaveSystem.GetById(data.location) as Location;
		time = GameSaveSystem.GetById(data.time) as WorldDate;
		reactionTo = GameSaveSystem.GetById(data.reactionTo) as Reaction;
		character = GameSaveSystem.GetById(data.character) as Character;
		target = GameSaveSystem.GetById(data.target) as Character;
		delivery = GameSaveSystem.GetById(data.delivery) as Delivery;
	}
	#endregion
}
}
