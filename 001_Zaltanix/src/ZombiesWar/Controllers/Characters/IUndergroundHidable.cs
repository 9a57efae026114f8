/*
 * Character that hides underground, appears from it, and reports whether it is buried.
 */
namespace ZombiesWar.Controllers.Characters
{
    public interface IUndergroundHidable
    {
        bool IsBuried { get; }

        void AppearFromUnderground();

        void HideUnderground();
    }

}
