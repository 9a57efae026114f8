// Stands in for EasyTouch (HedgehogTeam): its setting that keeps gestures from firing over UI elements.
namespace HedgehogTeam.EasyTouch
{
    public class EasyTouch
    {
        private static bool _uiCompatibility = true;

        public static void SetUICompatibily(bool value)
        {
            _uiCompatibility = value;
        }
    }
}
