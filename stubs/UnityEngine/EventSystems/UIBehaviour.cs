// Stands in for UnityEngine.EventSystems.UIBehaviour: the base of the UI components (they live on a RectTransform).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}
