using System.Collections.Generic;
using Zenject;

namespace Zaltanix.Tests.Analytics
{
	using Zaltanix.Core.Analytics;

	/// <summary>
	/// Makes test scene for checking game aanlytics resource names.
	/// </summary>
	[IntegrationTest.DynamicTest("TestAnalyticsController")]
	public class TestGameAnalyticsResourceNames : Test
	{
		/// <summary>
		/// Injected by Zenject before the test runs.
		/// </summary>
		[Inject]
		private GameAnalyticsProvider _gameAnalyticsProvider;


		private List<string> _resourceNames;


		/// <summary>
		/// Setups the test data.
		/// </summary>
		protected override void SetupData()
		{
			// Every name here must pass IsValidResourceId, or the test fails for that name.
			this._resourceNames = new List<string >() {
				"materials",
				"supplies",
				"gems",
				"characters_currency"
			};
		}



		/// <summary>
		/// Does the test action.
		/// </summary>
		protected override void DoTest()
		{
			// One assertion per name, so a failure message names the rejected resource.
			foreach(string nextResourceName in this._resourceNames)
			{
				bool isValidName = GameAnalyticsProvider.IsValidResourceId( nextResourceName );
				IntegrationTest.Assert( isValidName, "Resource name " + nextResourceName + " is invalid for GameAnalytics" );
			}

			// An example input for GenerateValidResourceId.
			string validNameNoneSamle = "characters_currency";
			string validName = GameAnalyticsProvider.GenerateValidResourceId( validNameNoneSamle );
			// The underscore is expected to be removed: "characters_currency" becomes
			// "characterscurrency".
			IntegrationTest.Assert( validName == "characterscurrency" );

			IntegrationTest.Pass();
		}


		/// <summary>
		/// Cleans the test resources.
		/// </summary>
		protected override void CleanData()
		{
			base.CleanData();
		}
	}
	
}
