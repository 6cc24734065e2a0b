/*
 * Collects the relatives of one character into a deduplicated list through chained calls. Each
 * With… or IncludeSelf method appends matching characters and returns the same object, and Where,
 * Select, ToList or the implicit conversion read the result. Members keep the order in which the
 * calls added them, and a character reached by two calls, such as a spouse who is also a parent,
 * appears once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Archmage
{
    public class FamilyMembers
    {
        Character character;
        
        /// <summary>
        /// Where reassigns this field, so a list taken earlier through the implicit conversion
        /// keeps the old contents.
        /// </summary>
        List<Character> list = new List<Character>();

        public FamilyMembers(Character character)
        {
            this.character = character;
            list = new List<Character>();
        }

        /// <summary>
        /// Hands out the internal list itself rather than a copy, so adding to the returned list
        /// changes this object; ToList returns a copy instead.
        /// </summary>
        public static implicit operator List<Character>(FamilyMembers node) 
        {
            return node.list;
        }

        public FamilyMembers WithParents(Func<Character,bool> condition = null)
        {
            List<Character> parents = character.HasParents().Get();

            if(condition != null)
            {
                parents = parents.Where(condition).ToList();
            }

            AddRange(parents);

            return this;
        }

        public FamilyMembers WithSpouse(Func<Character,bool> condition = null)
        {
            Character spouse;

            // The spouse is added only when HasSpouse().ThenGet reports true and the optional
            // condition passes.
            if(character.HasSpouse().ThenGet(out spouse))
            {
                if(condition == null) { Add(spouse); }
                else if (condition(spouse)) { Add(spouse); }
            }

            return this;
        }

        public FamilyMembers IncludeSelf(Func<Character,bool> condition = null)
        {
            if(condition == null) { Add(character); }
            else if (condition(character)) { Add(character); }

            return this;
        }

        public FamilyMembers WithChildren(Func<Character,bool> condition = null)
        {
            if(character.HasChildren())
            {
                List<Character> children = character.HasChildren().Get();

                if(condition != null)
                {
                    children = children.Where(condition).ToList();
                }

                AddRange(children);
            }

            return this;
        }

        public FamilyMembers WithSiblings(Func<Character,bool> condition = null)
        {
            if(character.HasSiblings())
            {
                List<Character> siblings = character.HasSiblings().Get();

                if(condition != null)
                {
                    siblings = siblings.Where(condition).ToList();
                }

                AddRange(siblings);
            }

            return this;
        }

        /// <summary>
        /// Filters only what has already been collected; With… calls made afterwards still add
        /// characters without this filter.
        /// </summary>
        public FamilyMembers Where(Func<Character,bool> condition)
        {
            list = list.Where(condition).ToList();
            return this;
        }

        public List<T> Select<T>(Func<Character,T> selector)
        {
            return list.Select(selector).ToList();
        }

        public List<Character> ToList()
        {
            return list.ToList();
        }

        /// <summary>
        /// Null entries and characters already present are skipped, so chaining the same relation
        /// twice adds nothing new.
        /// </summary>
        void Add(Character character)
        {
            if(character == null) { return; }

            // if the character is already in the list, don't add
            if(list.Contains(character)) { return; }

            // add the character
            list.Add(character);
        }

        void AddRange(IEnumerable<Character> characters)
        {
            foreach(Character character in characters)
            {
                Add(character);
            }
        }
    }
}
