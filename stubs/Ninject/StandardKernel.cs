// Stand-in for Ninject's kernel: constant bindings kept in a dictionary by service type.
namespace Ninject
{
    public interface IKernel
    {
        BindingSyntax<T> Bind<T>();
        T Get<T>();
    }

    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, object> mBindings = new Dictionary<Type, object>();

        public BindingSyntax<T> Bind<T>()
        {
            return new BindingSyntax<T>(mBindings);
        }

        public T Get<T>()
        {
            if (mBindings.TryGetValue(typeof(T), out var instance)) { return (T)instance; }
            // Ninject throws ActivationException and can build an unbound concrete class itself;
            // here any unbound type throws.
            throw new InvalidOperationException("No binding for " + typeof(T).FullName);
        }
    }

    public class BindingSyntax<T>
    {
        private readonly Dictionary<Type, object> mBindings;

        public BindingSyntax(Dictionary<Type, object> bindings)
        {
            mBindings = bindings;
        }

        public void ToConstant(T value)
        {
            mBindings[typeof(T)] = value;
        }
    }
}
