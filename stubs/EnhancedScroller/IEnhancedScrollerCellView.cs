// Stands in for EnhancedScroller's (EnhancedUI) cell view interface, as the game's modified copy of the asset declares it.
namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerCellView
    {
        string cellIdentifier { get; set; }
        int cellIndex { get; set; }
        int dataIndex { get; set; }
        bool active { get; set; }
        void RefreshCellView();
    }
}
