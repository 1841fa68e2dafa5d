/*
 * Contract for resolving a reference-type service by its type.
 */
namespace Brarelio.App.Shopfloor.Common.Dependency
{
    public interface IDependencyService
    {
        T Get<T>() where T : class;
    }
}
