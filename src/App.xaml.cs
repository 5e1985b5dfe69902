/*
 * Loads the application's XAML resources and shows MainPage as the only page; the start, sleep and
 * resume hooks do nothing.
 */
using RoboDst;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RoboDst
{
    public partial class App : Application
    {

        public App()
        {
            InitializeComponent();

            MainPage = new MainPage();
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
