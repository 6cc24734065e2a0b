/*
 * Gives the player a school book of the set rarity, for the set school when it is one of five
 * listed schools.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
	public class QuestEffectMagicXPBook : QuestEffect
	{
		private Rarity rarity;
		private School school;
		private List<School> schools = new List<School>()
		{
			School.Arcane, School.Earth, School.Fire, School.Ice, School.Storm
		};

		public QuestEffectMagicXPBook(Rarity rarity, School school)
		{
			this.rarity = rarity;
			this.school = school;
		}

		public override void Execute(Quest quest)
		{
			BookSchool book = Book.BookFactory(BookType.School) as BookSchool;
			book.rarity = rarity;
			// Any School value outside these five is replaced by a random pick from the list.
			if (schools.Contains(school))
			{
				book.school = school;
			}
			else
			{
				book.school = schools.ChooseOne();
			}
			Game.Instance.player.inventory.Add(book);
		}
	}
}
