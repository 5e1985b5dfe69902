// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init gives Xamarin.Forms stand-in platform
// services, and LoadApplication starts the app and draws its page as text on standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new Platform.Android.PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.SystemResourcesProvider>();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        private volatile bool _pageChanged = true;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        /// <summary>
        /// Starts the app and draws its page, one line a row with the Labels of a row side by
        /// side, again whenever a Label's text changes (at most four times a second).
        /// </summary>
        protected void LoadApplication(Application application)
        {
            application.SendStart();
            var rows = ((Layout<View>)((ContentPage)application.MainPage).Content).Children.ToList();
            foreach (Label label in rows.SelectMany(Labels))
            {
                label.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == Label.TextProperty.PropertyName)
                    {
                        _pageChanged = true;
                    }
                };
            }

            var drawer = new Thread(() =>
            {
                while (true)
                {
                    if (_pageChanged)
                    {
                        _pageChanged = false;
                        Console.Write(string.Concat(rows.Select(row => string.Join(" ", Labels(row).Select(l => l.Text)) + Environment.NewLine))
                                      + new string('-', 40) + Environment.NewLine);
                    }
                    Thread.Sleep(250);
                }
            });
            drawer.IsBackground = true;
            drawer.Start();
        }

        private static IEnumerable<Label> Labels(View row)
        {
            return row is Layout<View> layout ? layout.Children.OfType<Label>() : new[] { row }.OfType<Label>();
        }
    }

    internal class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }

    /// <summary>
    /// Bindings apply on the thread that changes the value; members that nothing here calls throw.
    /// </summary>
    internal class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => false;

        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        public string RuntimePlatform => Device.Android;

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public void BeginInvokeOnMainThread(Action action) => throw new NotSupportedException();

        public Ticker CreateTicker() => throw new NotSupportedException();

        public string GetHash(string input) => throw new NotSupportedException();

        public string GetMD5Hash(string input) => throw new NotSupportedException();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => throw new NotSupportedException();

        public Color GetNamedColor(string name) => throw new NotSupportedException();

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => throw new NotSupportedException();

        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();

        public void QuitApplication() => throw new NotSupportedException();

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
    }
}
