/*
 * Card bot that scores each card in hand and each pair of cards against the rival cards in play,
 * once for defense and once for attack, and passes the higher-scoring action to a callback.
 * GetBestAction needs the steps in order: CalculateCombinations fills the shared pair array, then
 * both searches read it and store their winners in fields. Scores are built from BotData weights:
 * advantages, rival costs, pending water and rival deck value.
 */
using System;
using Zaltanix.ZombieWar.Model.Characters;
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

namespace Zaltanix.ZombiesWar.Ai.Bot {
    public class Bot  {

        /// <summary>
        /// Source of the hand, rival cards, costs, advantages and weights; every score reads from
        /// it.
        /// </summary>
        BotData data;

        System.Threading.Thread task1;
        System.Threading.Thread task2;
        System.Threading.Thread parentThread;
        
        private struct Combination {
            public string first;
            public string second;
        }


        private float currentWater;

        private BotAction attackAction;
        private BotAction defenseAction;

        /// <summary>
        /// Six entries fit the distinct pairs of a 4-card hand (4*3/2); more cards throw
        /// IndexOutOfRangeException in CalculateCombinations, fewer leave later entries with their
        /// previous contents.
        /// </summary>
        private Combination[] combinations  = new Combination[6];

        public Bot(BotData data) {
            this.data = data;
        }


        /// <summary>
        /// Runs synchronously and calls back before returning; on a tie defense wins, because
        /// attack must score strictly higher.
        /// </summary>
        public void GetBestAction(System.Action<BotAction> callback) {
            CalculateCombinations();
            GetBestDefenseAction();
            GetBestAttackAction();
            BotAction best = this.defenseAction;
            if (attackAction.finalValue > defenseAction.finalValue) {
                best = attackAction;
            }
            callback(best);
        }

        public void Cancel() {
            
        }

        /// <summary>
        /// Writes each unordered pair i&lt;j in order; cards A,B,C,D give AB, AC, AD, BC, BD, CD.
        /// </summary>
        void CalculateCombinations() {
            string[] cards = data.HandDeck.CardNames;
            int index = 0;
            for (int i = 0; i < cards.Length; i++) {
                for (int j = (1+i); j < cards.Length; j++) {
                    combinations[index].first = cards[i];
                    combinations[index].second = cards[j];
                    index++;
                }
            }
        }


        /// <summary>
        /// Singles replace the best only when strictly better, pairs on a tie as well; pairs
        /// costing over 9 are skipped. The start action scores 0, so if nothing scores above 0 the
        /// result holds no cards.
        /// </summary>
        void GetBestDefenseAction() {
            BotAction bestAction = new BotAction();
            foreach (string cardName in data.HandDeck.CardNames) {
                BotAction action = new BotAction();
                VU vu = CalculateVUD(cardName);
                action.AddVU(vu);
                // Single-card actions leave WaterCost at 0; only pairs set it.
                action.finalValue = vu.value * data.DefenseValue;
                if (action.finalValue > bestAction.finalValue) {
                    bestAction = action;
                }
            }
            foreach (Combination c in combinations) {
                BotAction action = new BotAction();
                if ((data.GetCostOf(c.first) + data.GetCostOf(c.second)) > 9) {
                    continue;
                }
                VU vu1 = CalculateVUD(c.first);
                VU vu2 = CalculateVUD(c.second);
                action.AddVU(vu1);
                action.AddVU(vu2);
                action.finalValue = (vu1.value + vu2.value) * data.DefenseValue;
                action.WaterCost = data.GetCostOf(vu1.cardName) + data.GetCostOf(vu2.cardName);
                if (action.finalValue >= bestAction.finalValue) {
                    bestAction = action;
                }
            }
            defenseAction = bestAction;
        }

        /// <summary>
        /// Defense score: per rival card, the advantage of myCard plus the rival's cost times
        /// WaterCostValue, summed, then reduced by pending water. A sum of 10 with pending 1 and
        /// WaterMissingValue 0.5 gives 10*(1-0.5*0.5)=7.5; pending 0 gives 5.
        /// </summary>
        VU CalculateVUD(string myCard) {
            VU vu;
            vu = new VU();

            Vector3 nicePositionToSpawn = Vector3.zero;
            float myCardValue = 0;

            foreach (var rivalCard in data.RivalCardsInGame) {
                myCardValue += data.GetAdvandage(myCard , rivalCard.TemplateId);
                // Cost and position use the rival card's Id, the advantage its TemplateId.
                myCardValue += data.GetCostOf(rivalCard.Id) * data.WaterCostValue;
                Vector3 position = data.GetPositionOf(rivalCard.Id);
                nicePositionToSpawn.x += position.x;
                nicePositionToSpawn.z += position.z;
            }

            float waterPearingTimeOfMyCard = data.GetWaterPending(myCard);

            vu.cardName = myCard;
            vu.value = myCardValue * (1f-((1f/(waterPearingTimeOfMyCard+1))*data.WaterMissingValue));

            // Spawn point is the mean rival x and z divided by the raw score, with y 0; with no
            // rival cards the float division by 0 yields NaN rather than throwing.
            nicePositionToSpawn.x = (nicePositionToSpawn.x / data.RivalCardsInGame.Count)  *  (1f/myCardValue);
            nicePositionToSpawn.z = (nicePositionToSpawn.z / data.RivalCardsInGame.Count) * (1f/myCardValue);

            vu.spwanPositon = nicePositionToSpawn;

            return vu;
        }

        /// <summary>
        /// Same search as for defense, but with attack scores and AttackValue.
        /// </summary>
        void GetBestAttackAction() {
            BotAction bestAction = new BotAction();
            foreach (string cardName in data.HandDeck.CardNames) {
                BotAction action = new BotAction();
                VU vu = CalculateVUA(cardName);
                action.AddVU(vu);
                action.finalValue = vu.value * data.AttackValue;
                if (action.finalValue > bestAction.finalValue) {
                    bestAction = action;
                }
            }
            foreach (Combination c in combinations) {
                if ((data.GetCostOf(c.first) + data.GetCostOf(c.second)) > 9) {
                    continue;
                }
                BotAction action = new BotAction();
                VU vu1 = CalculateVUA(c.first);
                VU vu2 = CalculateVUA(c.second);
                action.AddVU(vu1);
                action.AddVU(vu2);
                action.finalValue = (vu1.value + vu2.value) * data.AttackValue;
                action.WaterCost = data.GetCostOf(vu1.cardName) + data.GetCostOf(vu2.cardName);
                if (action.finalValue >= bestAction.finalValue) {
                    bestAction = action;
                }
            }
            attackAction = bestAction;
        }

        /// <summary>
        /// Attack score is the defense score minus RivalDeckCardValue times the summed (1 -
        /// advantage); advantages 0.2 and 0.7 with weight 2 subtract (0.8+0.3)*2=2.2. The spawn
        /// point is the defense one.
        /// </summary>
        public VU CalculateVUA(string myCard) {
            VU vu;
            vu = new VU();

            float rivalCardValue = 0;
            foreach (var rivalCard in data.RivalCardsInGame) {
                rivalCardValue += (1 - data.GetAdvandage(myCard , rivalCard.TemplateId));
                
            }
            rivalCardValue *= data.RivalDeckCardValue;
            VU vud = CalculateVUD(myCard);
            vu.value = vud.value - rivalCardValue;
            vu.cardName = myCard;
            vu.spwanPositon = vud.spwanPositon;


            return vu;
        }

    }

    /// <summary>
    /// One candidate move: its scored cards, the weighted total that candidates are compared by,
    /// and a pair's combined cost.
    /// </summary>
    public class BotAction {
        public float finalValue;
        public List<VU> vus = new List<VU>();
        public float WaterCost;

        public void AddVU(VU vu) {
            vus.Add(vu);
        }
    }
}
