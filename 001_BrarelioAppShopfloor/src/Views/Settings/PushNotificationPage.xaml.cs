/*
 * Hosts the push notification settings screen as a Xamarin.Forms page whose bindings are served by
 * a PushNotificationPageViewModel. The constructor keeps the five injected services in fields and
 * builds a first view model from them. Each time the page appears, OnAppearing builds a new view
 * model from the same fields and swaps it in as the binding context, so bound views rebind to
 * fresh state.
 */
namespace Brarelio.App.Shopfloor.Views.Settings
{
    using System.Diagnostics.CodeAnalysis;
    using Brarelio.App.Shopfloor.Common.Settings;
    using Brarelio.App.Shopfloor.Notification;
    using Brarelio.App.Shopfloor.Resource;
    using Brarelio.App.Shopfloor.ViewModel.Settings;
    using Brarelio.Common.App.Login.Common;
    using Brarelio.Common.App.Login.Dialog;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// xaml to cs
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ExcludeFromCodeCoverage]
    public partial class PushNotificationPage : ContentPage
    {
        /// <summary>
        /// push notification service
        /// </summary>
        private readonly IPushNotificationService _PushNotificationService;

        /// <summary>
        /// _dialog
        /// </summary>
        private readonly IDialogService _DialogService;

        /// <summary>
        /// _resource
        /// </summary>
        private readonly IResourceManager _ResourceManager;

        /// <summary>
        /// _login
        /// </summary>
        private readonly ILoginManager _LoginManager;

        /// <summary>
        /// _SharedDataPlatform
        /// </summary>
        private readonly ISharedDataPlatform _SharedDataPlatform;

        /// <summary>
        /// Initializes a new instance of the <see cref="PushNotificationPage"/> class.
        /// </summary>
        /// <param name="pushNotificationService">pushNotificationService</param>
        /// <param name="dialogService">dialogService</param>
        /// <param name="resourceManager">resourceManager</param>
        /// <param name="loginManager">loginManager</param>
        /// <param name="sharedDataPlatform">sharedDataPlatform</param>
        public PushNotificationPage(IPushNotificationService pushNotificationService, IDialogService dialogService, IResourceManager resourceManager, ILoginManager loginManager, ISharedDataPlatform sharedDataPlatform)
        {
            this.InitializeComponent();
            // The named layout is created by InitializeComponent, so the item template can only be
            // attached after that call. Items bound to the layout are then rendered through this
            // template.
            BindableLayout.SetItemTemplate(this._CustomNotificationTypes, this.CreateNotificationItemTemplate());
            this._PushNotificationService = pushNotificationService;
            this._DialogService = dialogService;
            this._ResourceManager = resourceManager;
            this._LoginManager = loginManager;
            this._SharedDataPlatform = sharedDataPlatform;
            // The services are stored in fields before this line so that OnAppearing can later
            // build its view model from the same instances.
            this.BindingContext = new PushNotificationPageViewModel(this._PushNotificationService, this._DialogService, this._ResourceManager, this._LoginManager, this._SharedDataPlatform);
        }

        /// <summary>
        /// recreate the view model when the page appears
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Replacing the binding context drops the previous view model, so the page shows
            // values from a newly built instance on every appearance, including the first one
            // right after construction.
            this.BindingContext = new PushNotificationPageViewModel(this._PushNotificationService, this._DialogService, this._ResourceManager, this._LoginManager, this._SharedDataPlatform);
        }
    }
}
