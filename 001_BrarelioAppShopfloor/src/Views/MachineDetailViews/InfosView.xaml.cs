/*
 * Shows a machine's info tab and reloads its data when the scroll view reports a swipe while at
 * its top position. The template selector picks the order, info or machine view for each tab
 * value. It builds each template on first use and keeps it in its property. Each view it creates
 * gets the container's page view model and sets it on its own content.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Brarelio.App.Shopfloor.Controls;
using Brarelio.App.Shopfloor.ViewModel.MachineDetailTab;
using Brarelio.App.Shopfloor.Views.ItemTemplates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.MachineDetailViews
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class InfosView : ContentView
    {
        /// <summary>
        /// Content comes from the XAML: a BrarelioScrollView whose list and no-data notice bind
        /// through InfosViewViewModel on this view model.
        /// </summary>
        public InfosView(MachineDetailPageViewModel bindingContext)
        {
            InitializeComponent();

            // The view model goes on the XAML content rather than on the view itself; the guard
            // skips that step when the XAML yields no content.
            if(Content != null)
            {
                Content.BindingContext = bindingContext;
            }
        }

        private void OnSwipedToBottom(object sender, EventArgs e)
        {
            // Refreshing only at the top keeps swipes further down the list from reloading the
            // data.
            if (_BrarelioScrollView.OnTopScrollPosition)
            {
                (Content.BindingContext as MachineDetailPageViewModel)?.RefreshCommand.Execute(true);
            }
        }
    }

    public class MachineDetailCarouselDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MachineTemplate { get; set; }
        public DataTemplate OrderTemplate { get; set; }
        public DataTemplate InfoTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // This is null when the container's context is another type, and the views then
            // receive null.
            var machineDetailViewModel = container.BindingContext as MachineDetailPageViewModel;

            // The item must be a SelectedTabDetail value, or the cast throws.
            switch ((Enumeration.SelectedTabDetail)item)
            {
                case Enumeration.SelectedTabDetail.Order:
                    {
                        
                        if(OrderTemplate == null)
                        {
                            // Once stored, the template is reused, so later selections keep the
                            // view model captured from the first container.
                            OrderTemplate = new DataTemplate(() => new OrderView(machineDetailViewModel));
                        }

                        return OrderTemplate;
                    }
                case Enumeration.SelectedTabDetail.Info:
                    {
                       
                        if(InfoTemplate == null)
                        {
                            InfoTemplate = new DataTemplate(() => new InfosView(machineDetailViewModel));
                        }
                        
                        return InfoTemplate;
                    }
                case Enumeration.SelectedTabDetail.Machine:
                // Any value not matched above falls back to the machine template.
                default:
                    {
                        
                        if (MachineTemplate == null)
                        {
                            MachineTemplate = new DataTemplate(() => new MachineView(machineDetailViewModel));
                        }
                        
                        return MachineTemplate;
                    }
            }
        }
    }
}
