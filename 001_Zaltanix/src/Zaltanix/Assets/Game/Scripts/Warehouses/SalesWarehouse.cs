/*
 * Links each sale that has an InAppId to its in-app entry from the injected static game model. A
 * sale without an InAppId passes as resolved. A sale whose id is not found returns false, and its
 * InApp is not assigned.
 */
using Zaltanix.Core.Game.Base.Model.Sales;
using zaltanix.corebase;
using Zenject;

namespace Zaltanix.Assets.Game.Scripts.Warehouses
{
	public class SalesWarehouse : DataWarehouse<ISale>
    {
        [Inject] private IGameStaticModel _gameStaticModel;


        protected override bool ResolveReferences(ISale model)
        {
            if (!string.IsNullOrEmpty(model.InAppId))
            {
                InAppStaticModel inApp = _gameStaticModel.GetInApp(model.InAppId);

                if (inApp == null)
                {
                    return false;
                }

                model.InApp = inApp;
            }

            return true;
        }
	}
}
