/*
 * Stores card names in a FixedArray of the given size and provides add, remove, peek and snapshot
 * operations used by Deck and the bot's hand.
 */
using System;
using System.Collections.Generic;
using Zaltanix.ZombiesWar.Utils.Data;

namespace Zaltanix.ZombiesWar.Ai.Bot
{
    public class CardCollection
    {
        private readonly FixedArray<string> cardCollection;

        public CardCollection(int size = 4)
        {
            cardCollection = new FixedArray<string>(size, false);
        }

        public void Clear ()
        {
			cardCollection.Clear();
        }

        public void AddCard(string card)
        {
            int newIndex = cardCollection.FindAvailableIndex();
            cardCollection[newIndex] = card;
        }

        public void RemoveCard(string card)
        {
            int index = cardCollection.IndexOf(card);

			// A name that is not present is ignored, and an index past Size is rejected too, so
			// removing a missing card does nothing.
			if (index < 0) {
				return;	
			}
			
			if (index >= cardCollection.Size) {
				return;	
			}
			
            cardCollection.Remove(index, true);
        }

        public string Peek()
        {
            // Returns the first non-null card in enumeration order, or null when every slot is
            // empty.
            foreach (var card in cardCollection)
            {
                if (card != null)
                {
                    return card;
                }
            }
            return null;
        }

        public string[] getCards()
        {
            // Copies slots 0 to Count - 1 by index into a new array.
            string[] list = new string[cardCollection.Count];
            for (byte i = 0; i < cardCollection.Count; i++)
            {
                list[i] = cardCollection[i];
            }
            return list;
        }
    }
}
