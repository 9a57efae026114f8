/*
 * Loading screen shown before a battle that displays both players' names and ratings and plays
 * three particle effects while fully visible. Initialize fills the labels. The effects start only
 * after the in-animation finishes and stop as the out-animation starts, each after the base class
 * has run.
 */
using zaltanix.corebase;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class StartBattleMenu : LoadingScreen
    {
        [SerializeField] private Text localNick;

        [SerializeField] private Text enemyNick;
        [SerializeField] private TextMeshProUGUI localEloLabel;
        [SerializeField] private TextMeshProUGUI enemyEloLabel;
        
        [SerializeField] private ParticleSystem vsParticles;
        [SerializeField] private ParticleSystem leftSplash;
        [SerializeField] private ParticleSystem rightSplash;

        public void Initialize(string localName, int localElo, string enemyName, int enemyElo)
        {
            localNick.text = localName;
            localEloLabel.text = localElo.ToString();
            enemyNick.text = enemyName;
            enemyEloLabel.text = enemyElo.ToString();
        }

        public override void OnInAnimationFinish()
        {
            base.OnInAnimationFinish();
            vsParticles.Play();
            leftSplash.Play();
            rightSplash.Play();
        }

        public override void OnOutAnimationStart()
        {
            base.OnOutAnimationStart();
            vsParticles.Stop();
            leftSplash.Stop();
            rightSplash.Stop();
        }
    }
}
