/*
 * Turns each AnalyticsEvent subtype into the matching GameAnalytics call, trying design, resource,
 * business and error events in turn. It returns false for any other subtype or for a resource id
 * with no letters. Initialize serves both IAnalyticsProvider and Zenject's IInitializable, so the
 * SDK starts when the container starts.
 */
using System.Collections.Generic;
using System.Linq;
using GameAnalyticsSDK;

namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// Sends the game's events to GameAnalytics. GameAnalytics names currencies with letters only, so
    /// resource ids are sent without their other characters.
    /// </summary>
    public class GameAnalyticsProvider : IAnalyticsProvider, Zenject.IInitializable
    {
        public void Initialize()
        {
            GameAnalytics.Initialize();
        }

        public bool SendEvent(AnalyticsEvent analyticsEvent)
        {
            var design = analyticsEvent as DesignEvent;
            if (design != null)
            {
                // ToList copies the groups, so adding the name below leaves the event's own
                // collection untouched; groups ["Shop","Chest"] with name "Open" give
                // "Shop:Chest:Open".
                var path = design.Groups == null ? new List<string>() : design.Groups.ToList();
                path.Add(design.Name);
                GameAnalytics.NewDesignEvent(string.Join(":", path), design.Value, design.Parameters);
                return true;
            }

            var resource = analyticsEvent as ResourceEvent;
            if (resource != null)
            {
                // An id with no letters, such as "123", reduces to an empty string, and the event
                // is dropped.
                if (!IsValidResourceId(resource.ResourceId))
                {
                    return false;
                }
                // Gacha is reported as a Source, since only Sink maps to the sink flow.
                var flow = resource.Type == ResourceEvent.EType.Sink ? ResourceFlow.Sink : ResourceFlow.Source;
                GameAnalytics.NewResourceEvent(flow, GenerateValidResourceId(resource.ResourceId), resource.Amount,
                    resource.ItemType, resource.ItemId);
                return true;
            }

            var business = analyticsEvent as BusinessEvent;
            if (business != null)
            {
                GameAnalytics.NewBusinessEvent(business.Currency, business.Amount, business.Quantity, business.ItemId,
                    business.Receipt);
                return true;
            }

            var error = analyticsEvent as ErrorEvent;
            if (error != null)
            {
                // The severity goes as its enum name, and the text goes as "name: message".
                GameAnalytics.NewErrorEvent(error.Severity.ToString(), error.Name + ": " + error.Message);
                return true;
            }

            return false;
        }

        public static bool IsValidResourceId(string resourceId)
        {
            return !string.IsNullOrEmpty(GenerateValidResourceId(resourceId));
        }

        /// <summary>
        /// The id with its letters only, e.g. "characters_currency" gives "characterscurrency".
        /// </summary>
        public static string GenerateValidResourceId(string resourceId)
        {
            return resourceId == null ? null : new string(resourceId.Where(char.IsLetter).ToArray());
        }
    }
}
