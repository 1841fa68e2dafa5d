/*
 * Resolves a registered implementation of T by forwarding to the Xamarin.Forms DependencyService,
 * and is excluded from coverage measurement.
 */
using System.Diagnostics.CodeAnalysis;

namespace Brarelio.App.Shopfloor.Common.Dependency
{
    [ExcludeFromCodeCoverage]
    public class DependencyService : IDependencyService
    {
        public T Get<T>() where T : class
        {
            return Xamarin.Forms.DependencyService.Get<T>();
        }
    }
}
