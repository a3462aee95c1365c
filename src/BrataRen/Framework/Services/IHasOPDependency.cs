/*
 * Lets a type receive a provider of the given type through RegisterProvider.
 */
namespace BrataRen.Framework.Services {
    public interface IHasOPDependency<TProviderType> {
        void RegisterProvider(TProviderType provider);
    }
}
