using System.Linq;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Zaltanix.ZombiesWar.Utils.Localization;

namespace Zaltanix.Tests.Platform
{
    [Collection("Engine")]
    public class LocalizationTests
    {
        [Fact]
        public void ALabelShowsTheTextOfItsKeyOnceItStarts()
        {
            Engine.Reset();
            var label = Engine.CreateSceneObject<LocalizedLabel>();
            label.key = "VICTORY";

            Engine.Step();

            Assert.Equal("Victory", label.GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void AKeyIsLookedUpInTheSheetOfItsCategoryOnly()
        {
            Assert.True(LocalizationSystem.HasKey("BLOCKED", LocalizationSystem.ECategory.SinglePlayer));
            Assert.False(LocalizationSystem.HasKey("BLOCKED", LocalizationSystem.ECategory.UI));
            Assert.Equal("BLOCKED", LocalizationSystem.Localize("BLOCKED", LocalizationSystem.ECategory.UI));
        }

        [Fact]
        public void TheShippedDataNamesEveryArenaAndCard()
        {
            var data = JObject.Parse(Resources.Load<TextAsset>("GameStaticModel").text);
            Assert.All(data["arenas"].Children<JProperty>(), a => Assert.True(LocalizationSystem.HasKey(a.Name + "_NAME", LocalizationSystem.ECategory.UI)));
            Assert.All(data["characters"].Children<JProperty>().Where(c => (bool)c.Value["usable"]),
                c => Assert.True(LocalizationSystem.HasKey("CH_" + c.Name, LocalizationSystem.ECategory.Characters)));
        }
    }
}
