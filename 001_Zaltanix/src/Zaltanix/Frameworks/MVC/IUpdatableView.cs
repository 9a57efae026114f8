namespace Zaltanix.Frameworks.MVC
{
    public interface IUpdatableView<T>
    {
        void UpdateView(T model);
    }
}
