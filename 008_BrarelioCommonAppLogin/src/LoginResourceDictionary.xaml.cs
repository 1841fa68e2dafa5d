/*
 * Code-behind for a XAML resource dictionary, compiled at build time and loaded on construction.
 */
using Xamarin.Forms.Xaml;

namespace Brarelio.Common.App.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginResourceDictionary : global::Xamarin.Forms.ResourceDictionary
    {
        public LoginResourceDictionary()
        {
            // Fills this dictionary with the resources declared in its XAML markup.
            InitializeComponent();
        }
    }
}
