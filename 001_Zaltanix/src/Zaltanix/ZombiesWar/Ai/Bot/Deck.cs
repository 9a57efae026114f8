/*
 * Wraps a CardCollection sized to the deck model. It is filled from the model's card names after
 * Shuffle, with nulls skipped. GetNextCard draws by peeking the first card and removing it, and
 * AddCard returns a card to the pool.
 */
using Zaltanix.ExtensionMethods;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Utils.Data;
using System.Linq;

namespace Zaltanix.ZombiesWar.Ai.Bot
{
    public class Deck
    {
        private DeckModel model;
        private string _nextCard;

        public Deck(DeckModel model)
        {
            this.model = model;
            deck = new CardCollection(model.CardNames.Length);
            // Shuffle runs on the model's own array before the cards are added, so the add order
            // follows the shuffled order.
            model.CardNames.Shuffle();
            foreach (string card in model.CardNames)
            {
                if (card != null)
                {
                    deck.AddCard(card);
                }
            }
        }

        private CardCollection deck;

        public void RemoveCard(string card)
        {
            deck.RemoveCard(card);
        }

        public void AddCard(string card)
        {
            deck.AddCard(card);
        }

        public string PeekNextCard()
        {
            return deck.Peek();
        }

        public string GetNextCard()
        {
            string next = PeekNextCard();
            deck.RemoveCard(next);
            return next;
        }
    }
}
