/*
 * Binds one RankingController, created at startup, and serves IRankingController from that same
 * instance.
 */
using zaltanix.ranking;
using Zenject;

namespace Zaltanix.Game
{
	public class DIRankingInstaller : MonoInstaller
	{
		public override void InstallBindings ()
		{
			Container.Bind<IRankingController> ().To<RankingController> ().FromResolve ();
			Container.Bind<RankingController> ().AsSingle ().NonLazy ();
		}
	}
}
