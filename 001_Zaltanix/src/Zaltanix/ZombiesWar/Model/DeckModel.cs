/*
 * Serializable deck of card names. The constructor keeps only usable names, and Id is set
 * separately through its property.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Frameworks.MVC;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Model
{
    [Serializable]
    public class DeckModel : IModel
    {
        public string[] CardNames;

        /// <summary>
        /// Model of a user deck.
        /// </summary>
        /// <param name="cardNames">names of cards</param>
        public DeckModel(string[] cardNames)
        {
            // Null and empty names are dropped while order and duplicates are kept, so {"a", null,
            // "", "a"} becomes {"a", "a"}. A null array throws when the loop starts.
            var notNullCardNames = new List<string>();
            foreach (var cardName in cardNames)
            {
                if (!string.IsNullOrEmpty(cardName))
                {
                    notNullCardNames.Add(cardName);
                }
            }
            CardNames = notNullCardNames.ToArray();
        }

        public string Id { get; set; }
    }
}
