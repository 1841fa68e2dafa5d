/*
 * Xamarin.Forms content page with XAML compiled at build time; the constructor only builds the
 * page from that markup.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DummyPage : ContentPage
    {
        public DummyPage()
        {
            InitializeComponent();
        }
    }
}
