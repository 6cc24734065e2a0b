/*
 * Holds a list of generated room cards. For the Dungeon type, Generate fills the deck with 52
 * cards whose types are drawn from a pool of 40 Room and 45 Passageway entries. Other deck types
 * come back empty. GetOneOf returns the first card of a type, or a new one.
 */
using System.Collections.Generic;
using UnityEngine;
using Defiance;

namespace Archmage {
    public class Deck {
        public DeckType deckType;
        public List<Card> cards;
        public int terrain;
        public int trap;
        public int attack;
        public int shortcut;
        public bool requiresLight;

        public Deck() {
            cards = new List<Card>();
        }

        public static Deck Generate(System.Random random, DeckType type) {
            var deck = new Deck();
            deck.deckType = type;

            if (deck.deckType == DeckType.Dungeon) {
                deck.terrain = 52;
                deck.requiresLight = true;
                
                var advanceTerrain = new List<CardType>();
                // The pool holds 85 entries in total, and each of the 52 draws is made with
                // utility.Take on this list.
                utility.AddMany(advanceTerrain, CardType.Room, 40);
                utility.AddMany(advanceTerrain, CardType.Passageway, 45);
                
                for(int i=0; i < deck.terrain; i++) {
                    deck.cards.Add(Card.Generate(utility.Take(random, advanceTerrain)));
                }
            }

            return deck;
        }

        /// <summary>
        /// The fallback card is freshly generated and is not added to cards.
        /// </summary>
        public Card GetOneOf(CardType type) {
            foreach(Card card in cards) {
                if(card.cardType == type) {
                    return card;
                }
            }
            return Card.Generate(type);
        }
    }
}
