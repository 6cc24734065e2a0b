/*
 * Represents a randomly generated joke and the row it is saved as. NewJoke builds a name and a
 * spoken telling from four shared word lists, which the static constructor fills, then adds a
 * weighted funniness and a game-wide id. GenerateName writes the telling and character fields
 * straight into the joke it is given. GetDescription turns funniness into the Perform skill the
 * player needs. For saving, CreateDataRow copies the fields into the nested DataRow, and
 * DataRow.Extract builds a new Joke with the same values.
 */
using System;
using System.Collections.Generic;
using Archmage;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class Joke : ISaveable
	{
		/// <summary>
		/// Game-wide id taken from Game.Instance.GetNextId. It is saved as jokeId so that it stays
		/// apart from the save row's own id.
		/// </summary>
		public ulong id;
		public int funniness;
		public string name;
		public string telling;
		/// <summary>
		/// GenerateName fills character1 and character2 according to the shape it picks. The second
		/// one may hold a thing or a place, and the plural-group shape leaves it null.
		/// </summary>
		public string character1;
		public string character2;

		/// <summary>
		/// Static lists shared by every joke. The static constructor fills them once, and
		/// GenerateName only reads them.
		/// </summary>
		public static List<string> place = new List<string>();
		public static List<string> character = new List<string>();
		public static List<string> count = new List<string>();
		public static List<string> thing = new List<string>();

        	
        /// <summary>
        /// The skill needed rises in steps of four per funniness point, so a funniness of 5 needs
        /// Perform 20.
        /// </summary>
        public int skillRequired
        {
            get { return funniness*4; }
        }
		
		public override string ToString()
		{
			return name;
		}

		/// <summary>
		/// Builds the tooltip text. It shows the name as a title, the Perform skill from
		/// skillRequired, the funniness and a cost of one time unit.
		/// </summary>
		public string GetDescription()
		{
			var description = Tag.Title(name + "...");
			description += "\nJokes can only be told once to someone.  Any joke you hear or compose can be told to anyone who has not yet heard it.";
			description += string.Format("\n<style=skill>{0} Skill: {1}</style>", Stat.Perform, skillRequired);
			description += string.Format("\nFunniness: {0}", funniness);
			description += string.Format("\nCost: {0}", Tag.Time(1));
			description += string.Format("\n<style=success>Success:</style> Relationship and wellbeing improves.");
			description += string.Format("\n<style=fail>Critical Failure:</style> Can offend the hearer damaging relationship and wellbeing.");
			return description;
		}
        
		/// <summary>
		/// GenerateName runs first because it also sets telling, character1 and character2 on the
		/// new joke. The name it returns is kept as the joke's name.
		/// </summary>
		public static Joke NewJoke(Random random)
		{
			Joke newJoke = new Joke();
			newJoke.name = GenerateName(random, newJoke);
			newJoke.funniness = utility.RandomRangeWeighted(random, 1, 8);
			newJoke.id = Game.Instance.GetNextId();
			return newJoke;
		}

		static Joke()
		{
			count.Add("two");
			count.Add("three");
			count.Add("four");
			count.Add("five");

			place.Add("extra dimension");
			place.Add("house");
			place.Add("lake");
			place.Add("inn");
			place.Add("tavern");
			place.Add("palace");
			place.Add("mine");
			place.Add("rainbow");
			place.Add("library");
			place.Add("dungeon");
			place.Add("kitchen");
			place.Add("theatre");
			place.Add("artist workshop");
			place.Add("tailor shop");
			place.Add("healer hut");
			place.Add("cage");
			place.Add("tower");
			place.Add("fortress");
			place.Add("cave");
			place.Add("boat");
			place.Add("castle");
			place.Add("shop");
			place.Add("sewer");
			place.Add("nest");
			place.Add("ship");
			place.Add("tunnel");
			place.Add("bathtub");

			character.Add("wife");
			character.Add("husband");
			character.Add("pig");
			character.Add("goblin");
			character.Add("spider");
			character.Add("wolf");
			character.Add("judge");
			character.Add("mayor");
			character.Add("armorsmith");
			character.Add("weaponsmith");
			character.Add("alchemist");
			character.Add("hermit");
			character.Add("serpent");
			character.Add("siren");
			character.Add("cyclops");
			character.Add("medussa");
			character.Add("cock");
			character.Add("cat");
			character.Add("centaur");
			character.Add("phoenix");
			character.Add("hydra");
			character.Add("lamb");
			character.Add("nymph");
			character.Add("wench");
			character.Add("witch");
			character.Add("duck");
			character.Add("hound");
			character.Add("goat");
			character.Add("fox");
			character.Add("cooper");
			character.Add("angel");
			character.Add("dragon");
			character.Add("eagle");
			character.Add("hare");
			character.Add("stag");
			character.Add("priest");
			character.Add("harpy");
			character.Add("fox");
			character.Add("imp");
			character.Add("paladin");
			character.Add("frost orc");
			character.Add("gargoyle");
			character.Add("vixen");
			character.Add("maiden");
			character.Add("minotaur");
			character.Add("highwayman");
			character.Add("boar");
			character.Add("grasshopper");
			character.Add("pony");
			character.Add("princess");
			character.Add("king");
			character.Add("queen");
			character.Add("prince");
			character.Add("pirate");
			character.Add("bachelor");
			character.Add("mother");
			character.Add("father");
			character.Add("lion");
			character.Add("dragon");
			character.Add("serpent");
			character.Add("bear");
			character.Add("bull");
			character.Add("shepherd");
			character.Add("thief");
			character.Add("buck");
			character.Add("boy");
			character.Add("girl");
			character.Add("maiden");
			character.Add("buck");
			character.Add("soldier");
			character.Add("mage");
			character.Add("cleric");
			character.Add("scholar");
			character.Add("demon");
			character.Add("slave");

			thing.Add("arrow");
			thing.Add("crown");
			thing.Add("cup");
			thing.Add("hammer");
			thing.Add("key");
			thing.Add("pumpkin");
			thing.Add("melon");
			thing.Add("rose");
			thing.Add("cart");
			thing.Add("wheel");
			thing.Add("waterfall");
			thing.Add("rope");
			thing.Add("sword");
			thing.Add("bow");
			thing.Add("bucket");
			thing.Add("glasses");
			thing.Add("crystal");
			thing.Add("gem");
			thing.Add("ruby");
			thing.Add("diamond");
			thing.Add("lumenorb");
			thing.Add("poker");
		}

		/// <summary>
		/// All five words are drawn before the d6 picks a shape, so the same number of random draws
		/// is used whatever shape wins. Rolls 1–2 give two characters, 3 a counted group, 4 a
		/// character with a thing, and 5–6 a character entering a place.
		/// </summary>
		public static string GenerateName(Random random, Joke j)
		{
			string Character1 = utility.ChooseOne(random, character);
			string Character2 = utility.ChooseOne(random, character);
			string Count = utility.ChooseOne(random, count);
			string Thing = utility.ChooseOne(random, thing);
			string Place = utility.ChooseOne(random, place);
			string result = "";

			int type = utility.d6(random);
			if (type.Between(1, 2))
			{
				result = "The " + Character1 + " and the " + Character2;
				j.character1 = Character1;
				j.character2 = Character2;
				// The name uses "the", while the telling uses each word's article, with the first
				// one capitalised.
				j.telling = Character1.GetArticle().Capitalize() + " " + Character1 + " and " + Character2.GetArticle() + " " + Character2;
			}

			if (type == 3)
			{
				// Builds a plural from the first character. "fox" ends in x and becomes "foxes",
				// "wench" becomes "wenches", and "pony" drops its y and becomes "ponies".
				string c1 = Character1;
				string plural = "s";
				string lastchar = c1.Substring(c1.Length - 1);
				if ((lastchar == "s" || lastchar == "x") || c1 == "wench") { plural = "es"; }
				if (lastchar == "y" && c1 != "key" && c1 != "boy")
				{
					c1 = c1.Substring(0, c1.Length - 1);
					plural = "ies";
				}
				if (c1 == "wife") { c1 = "wives"; } //lol irregular plural
				// "cyclops" ends in s and so first gets "es", which this line clears to leave
				// "cyclops". "wives" already holds its plural and also gets no suffix.
				if (c1 == "cyclops" || c1 == "geese" || c1 == "wives") { plural = ""; }
				// Only character1 is set in this shape, so character2 stays null.
				result = "The " + Count + " " + c1 + plural;
				j.character1 = Character1;
				j.telling = Count.Capitalize() + " " + c1 + plural + " are " + utility.Choose(
					random,
					"walking down the road",
					"eating by a fire",
					"swimming by the shore",
					"walking along",
					"running a footrace",
					"sleeping",
					"trying to climb a " + utility.Choose(random, "tree", "hill", "tower", "staircase", "mountain", "wall"));
			}

			if (type == 4)
			{
				result = "The " + Character1 + " and the " + Thing;
				j.character1 = Character1;
				j.character2 = Thing;
				j.telling = Character1.GetArticle().Capitalize() + " " + Character1 + " " + utility.Choose(
					random,
					"is carrying",
					"is looking for",
					"has",
					"is selling",
					"finds",
					"steals",
					"tosses") + " " + Thing.GetArticle() + " " + Thing;
			}

			if (type == 5 || type == 6)
			{
				// In this shape the name and the telling are the same sentence.
				result = Character1.GetArticle().Capitalize() + " " + Character1 + " enters " + Place.GetArticle() + " " + Place;
				j.telling = result;
				j.character1 = Character1;
				j.character2 = Place;
			}
			return result;
		}
		
		public virtual ulong CreateDataRow()
		{
			// If this joke already has an entry in visitedObjects, that row id is returned, so no
			// second row is written for it.
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new DataRow();
			
			// SaveRow is given the row before its fields are filled. The fields are set on the
			// same row object afterwards.
			GameSaveSystem.SaveRow(row, this);
			
			row.jokeId = id;
			row.funniness = funniness;
			row.name = name;
			row.telling = telling;
			row.character1 = character1;
			row.character2 = character2;

			return row.id;
		}
		/// <summary>
		/// Every field of Joke is a number or a string, so there are no links to other saved
		/// objects to restore.
		/// </summary>
		public virtual void FillReference(BaseDataRow row) {}
		
	
		public class DataRow: BaseDataRow
		{
			public ulong jokeId;
			public int funniness;
			public string name;
			public string telling;
			public string character1;
			public string character2;
            
			public DataRow()
			{
				// The row id comes from the save system and is separate from the joke's own id,
				// which is kept in jokeId.
				id = GameSaveSystem.GetNextId();
				rowType = typeof(Joke.DataRow).ToString();
			}
            
			public override ISaveable Extract()
			{
				// Builds a new Joke with every saved field, and puts jokeId back into id.
				var instance = new Joke 
				{
					id = jokeId,
					funniness = funniness,
					name = name,
					telling = telling,
					character1 = character1,
					character2 = character2,
				};
				return instance;
			}

		}			
	}

}
