/*
 * Stores a birth date per character, cast through object to and from T, and derives it from
 * relatives whose birth is already known. SetByAge turns an age into a random day in the year
 * baseYear minus age, with the current year as the default base. Saving goes through
 * BaseFactDataRow like the other facts.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Defiance;
using Archmage;
using System;

namespace Archmage {
  /// <summary>
  /// Tracks the age of a character
  /// </summary>
  public class FactBirthdate<T> : BaseFact<T> { //this is a WorldDate
		public void SetByAge(IFactable source, int age) {
			Set(source, (T)(object)GetDate(Facts.random, Game.Instance.Now.Year, age));
		}

		public void SetByAge(IFactable source, int age, int baseYear) {
			Set(source, (T) (object) GetDate(Facts.random, baseYear, age));
		}
		public override object Generate(System.Random random, IFactable source) {
			Character c = source as Character;

			//age gap values
			int ageGapSpouse = (int)utility.RandomRangeNormal(random, -5, 5);
			int ageGapParent = (int)utility.RandomRangeNormal(random, -30, -18);
			int ageGapChild = (int)utility.RandomRangeNormal(random, 18, 30);
			int ageGapSibling = (int)utility.RandomRangeNormal(random, -8, 8);

			//choose age gap to apply
			List<ValueTuple<Character, int>> agesWithAgeGaps = new List<ValueTuple<Character, int>>();
			if (c.HasSpouse().ThenGet(out Character spouseCharacter)) {
				agesWithAgeGaps.Add((spouseCharacter, ageGapSpouse));
			}
			if (c.HasFather().ThenGet(out Character fatherCharacter)) {
				agesWithAgeGaps.Add((fatherCharacter, ageGapParent));
			}
			if (c.HasMother().ThenGet(out Character motherCharacter)) {
				agesWithAgeGaps.Add((motherCharacter, ageGapParent));
			}
			if (c.HasChildren().ThenGet(out List<Character> childrenCharacters)) {
				agesWithAgeGaps.AddRange(childrenCharacters.Select(x => (x, ageGapChild)));
			}
			if (c.HasSiblings().ThenGet(out List<Character> siblingsCharacters)) {
				agesWithAgeGaps.AddRange(siblingsCharacters.Select(x => (x, ageGapSibling)));
			}

			//select one if there are any available
			var agesWithAgeGapsAgesKnown = agesWithAgeGaps.Where(x => (bool) x.Item1.Has(Facts.birth)).ToList();
			var toUse = agesWithAgeGapsAgesKnown.ChooseOne(random);
			
			//generate birthdate
			int generatedAge;
			// When the chosen tuple carries no character, the age is drawn between 16 and 32
			// instead.
			if (toUse.Item1 != null) {
				generatedAge = toUse.Item1.GetAge() + toUse.Item2;
				return GetDate(random, Game.Instance.Now.Year, generatedAge);
      }
      else {
        generatedAge = utility.RandomRange(random, 16, 32);
        return GetDate(random, Game.Instance.Now.Year, generatedAge);
      }
    }
    private WorldDate GetDate(System.Random random, int baseYear, int age) {
			// For example, a baseYear of 1200 and an age of 25 give a random day in the year 1175.
			return WorldDate.GetRandomDay(random, baseYear - age);
		}

		#region saving
		public override ulong CreateDataRow() {
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) {
				return GameSaveSystem.visitedObjects[this];
			}
			else {
				DataRow bFDataRow = new DataRow();
				GameSaveSystem.SaveRow(bFDataRow, this);
				bFDataRow.SetBaseFactRow(this);
				return bFDataRow.id;
			}
		}
		//there's no extractReference because this class has no references
		[System.Serializable]
		public class DataRow:BaseFactDataRow {

			public DataRow() {
				id = GameSaveSystem.GetNextId();
				rowType = typeof(FactBirthdate<T>.DataRow).ToString();
			}
			public override Defiance.SaveSystem.ISaveable Extract() {
				return new FactBirthdate<T>();
			}
		}
    #endregion saving
  }
}
