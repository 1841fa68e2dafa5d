// Stand-in for Xamarin.Essentials.NotImplementedInReferenceAssemblyException: thrown by the
// netstandard2.0 build, which only serves to compile against; the app runs the net10.0 build.
using System;

namespace Xamarin.Essentials
{
    public class NotImplementedInReferenceAssemblyException : NotImplementedException
    {
        public NotImplementedInReferenceAssemblyException()
            : base("This functionality is not implemented in the portable version of this assembly. You should reference the NuGet package from your main application project in order to reference the platform-specific implementation.")
        {
        }
    }
}
