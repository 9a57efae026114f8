/*
 * Checks LocalizationSystem lookups: a LocalizedLabel shows the text for its key once a frame has
 * run, and HasKey and Localize search only the sheet of the category asked for.
 */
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

            // The label fills its TextMeshProUGUI when it starts on the first frame, which is why
            // the key can be set after creation.
            Engine.Step();

            Assert.Equal("Victory", label.GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void AKeyIsLookedUpInTheSheetOfItsCategoryOnly()
        {
            Assert.True(LocalizationSystem.HasKey("BLOCKED", LocalizationSystem.ECategory.SinglePlayer));
            Assert.False(LocalizationSystem.HasKey("BLOCKED", LocalizationSystem.ECategory.UI));
            // A key missing from the category comes back unchanged as the text.
            Assert.Equal("BLOCKED", LocalizationSystem.Localize("BLOCKED", LocalizationSystem.ECategory.UI));
        }
    }
}
