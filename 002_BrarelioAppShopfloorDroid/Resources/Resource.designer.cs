// Resource ids of Resources/, as Debian's aapt assigns them to this project's resources
// (aapt package -m -M Properties/AndroidManifest.xml -S Resources -I framework-res.apk).
// Layout files are named in lower case for aapt; their fields keep the names the code uses.
namespace Brarelio.App.Shopfloor.Droid
{
    public partial class Resource
    {
        public partial class Color
        {
            public const int PrimaryVariant = 0x7f040001;
            public const int PrimaryVariant_Dark = 0x7f040002;
            public const int primaryColor = 0x7f040000;
        }
        public partial class Drawable
        {
            public const int backgroundlogin = 0x7f020000;
            public const int badge = 0x7f020001;
            public const int brarelio_shopfloor = 0x7f020002;
            public const int brarelioshopfloorlogo = 0x7f020003;
            public const int chart_line = 0x7f020004;
            public const int download = 0x7f020005;
            public const int flyout_shopfloor = 0x7f020006;
            public const int icon_menu = 0x7f020007;
            public const int icon_menu_dark = 0x7f020008;
            public const int icon_sort = 0x7f020009;
            public const int icon_sort_dark = 0x7f02000a;
            public const int info_cycletime_fast = 0x7f02000b;
            public const int info_cycletime_slow = 0x7f02000c;
            public const int info_downreason = 0x7f02000d;
            public const int info_dummy = 0x7f02000e;
            public const int info_machine_lock_trigger = 0x7f02000f;
            public const int info_order_delivery_exceeds = 0x7f020010;
            public const int info_process_values = 0x7f020011;
            public const int info_production_status_trigger = 0x7f020012;
            public const int info_progress_of_order = 0x7f020013;
            public const int info_warning = 0x7f020014;
            public const int outline_event_busy = 0x7f020015;
            public const int outline_schedule = 0x7f020016;
            public const int playlist_check = 0x7f020017;
            public const int pulse = 0x7f020018;
            public const int speedometer = 0x7f020019;
            public const int speedometer_slow = 0x7f02001a;
            public const int timelapse = 0x7f02001b;
        }
        public partial class Id
        {
            public const int toolbar = 0x7f060000;
        }
        public partial class Layout
        {
            public const int Tabbar = 0x7f030000;
            public const int Toolbar = 0x7f030001;
        }
        public partial class Style
        {
            public const int MainTheme = 0x7f050000;
            public const int MainTheme_Dark = 0x7f050002;
            public const int MainTheme_Light = 0x7f050001;
        }
    }
}
