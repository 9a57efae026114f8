/*
 * Holds one static game model reference as test game data.
 */
using UnityEngine;
using CoreBase = zaltanix.corebase;

namespace zaltanix.test.gamedata
{
	public struct TestData
	{
		public CoreBase.IGameStaticModel gameData;
	}
}
