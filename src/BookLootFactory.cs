/*
 * Loot factory that returns exactly one book per roll, always of the single page type fixed when
 * the factory is built.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Defiance;
using Archmage.ItemSystem;
using Random = System.Random;

namespace Archmage
{
    public class BookLootFactory : ILootFactory
    {
        private BookType pageType;

        /// <summary>
        /// Draws the page type once from BookType, so every later roll of this factory yields the
        /// same type.
        /// </summary>
        public BookLootFactory(Random random) : this(utility.ChooseOneEnum<BookType>(random))
        {

        }

        public BookLootFactory(BookType pageType)
        {
            this.pageType = pageType;
        }

        public List<Reward> CreateRandomLoot(Random random)
        {
            var rarity = utility.ChooseOneEnum<Rarity>(random);
            return new List<Reward> { new Reward(Book.BookFactory(this.pageType), 1) };
        }
    }
}
