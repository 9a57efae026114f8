/*
 * Holds an injected Valravn reference; the component has no behavior of its own.
 */
using Zaltanix.ZombiesWar.Systems;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Utils.Behaviours
{
    public class Hela : MonoBehaviour
    {
        [Inject] private Valravn _agentOfHela;
    }
}
