namespace Zaltanix.Core.Game.Base.Model.Sales
{
    public interface ISalesSystem
    {
    }
}
