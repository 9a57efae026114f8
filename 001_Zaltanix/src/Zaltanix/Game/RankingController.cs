/*
 * Fixes the generic ranking controller to RankingModel, adding no members of its own.
 */
using zaltanix.ranking;

namespace Zaltanix.Game
{
	public class RankingController : RankingController<RankingModel>
	{
	}
}
