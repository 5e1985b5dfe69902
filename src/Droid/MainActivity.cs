/*
 * Starts the Android app as its launcher activity. It registers a process-wide handler that shows
 * any unhandled exception as a long toast, sets the tab and toolbar layouts, and then initialises
 * Xamarin.Forms and loads the shared App.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.Widget;
using Android.OS;
using RoboDst.Droid;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System.Diagnostics;

// https://developer.xamarin.com/recipes/android/fundamentals/fragment/show_fragment_with_toolbar/
// https://developer.xamarin.com/recipes/android/other_ux/action_bar/add_action_items/

namespace RoboDst.Droid
{
    /// <summary>
    /// Because screen size and orientation are listed here, rotating the device does not recreate
    /// the activity, so the loaded Forms app is kept.
    /// </summary>
    [Activity(Label = "RoboDST", Icon = "@drawable/icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
	public class MainActivity : FormsAppCompatActivity
    {
		protected override void OnCreate(Bundle bundle)
        {
            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(HandleExceptions);

            // These must be set before base.OnCreate, which inflates the tab bar and toolbar from
            // them.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            global::Xamarin.Forms.Forms.Init(this, bundle);
            LoadApplication(new App());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        void HandleExceptions(object sender, UnhandledExceptionEventArgs e)
        {
            // The exception may come from a thread without a looper, where no toast can be made.
            RunOnUiThread(() => Toast.MakeText(this.ApplicationContext, e.ExceptionObject.ToString(), ToastLength.Long).Show());
        }
    }
}
