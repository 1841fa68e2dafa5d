/*
 * Toolbar item with a bindable IsVisible that shows or hides it by adding it to or removing it
 * from its parent ContentPage's ToolbarItems.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.Controls
{
    [ExcludeFromCodeCoverage]
    public class BindableToolbarItem : ToolbarItem
    {
        public static readonly BindableProperty IsVisibleProperty =
            BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(BindableToolbarItem), true, BindingMode.TwoWay, null, OnIsVisibleChanged);
        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        /// <summary>
        /// Acts only on a real true/false flip, and the Contains checks stop the item from being
        /// added twice or removed when absent. Without a parent nothing happens, and a parent that
        /// is not a ContentPage makes the cast throw. The list edit is posted to the main thread.
        /// </summary>
        private static void OnIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is BindableToolbarItem toolbarItem) || toolbarItem.Parent == null)
                return;

            var companyMenuItems = ((ContentPage)toolbarItem.Parent).ToolbarItems;
            if ((bool)newValue && !(bool)oldValue && !companyMenuItems.Contains(toolbarItem))
            {
                Device.BeginInvokeOnMainThread(() => companyMenuItems.Add(toolbarItem));
            }
            else if (!(bool)newValue && (bool)oldValue && companyMenuItems.Contains(toolbarItem))
            {
                Device.BeginInvokeOnMainThread(() => companyMenuItems.Remove(toolbarItem));
            }
        }
    }
}
