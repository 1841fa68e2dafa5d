/*
 * Main Xamarin.Forms content page; its constructor only builds the page from the layout declared
 * in its XAML.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor
{
    [ExcludeFromCodeCoverage]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
