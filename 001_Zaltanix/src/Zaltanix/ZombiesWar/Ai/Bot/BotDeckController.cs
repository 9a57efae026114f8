/*
 * Keeps the bot's four-card hand on top of a shuffled Deck. The constructor draws four cards.
 * PlayCard removes the played card from the hand, returns it to the deck and draws a replacement.
 */
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Utils.Data;

namespace Zaltanix.ZombiesWar.Ai.Bot
{
    /// <summary>
    /// this clas offers deck support for the bot, randomization and discarding cards.
    /// </summary>
    public class BotDeckController
    {
        private Deck _deck;

        public BotDeckController(DeckModel model)
        {
            _deck = new Deck(model);

            for (int i = 0; i < 4; i++)
            {
                string card = _deck.GetNextCard();
                hand.AddCard(card);
            }
        }

        private CardCollection hand = new CardCollection(4);

        public void PlayCard(string card)
        {
            hand.RemoveCard(card);
            // The card goes back into the deck before the draw, so the played card can be drawn
            // again at once.
            _deck.AddCard(card);
            hand.AddCard(_deck.GetNextCard());
        }

        public string[] GetHand()
        {
            return hand.getCards();
        }
    }
}
