/*
 * Builds the main screen, binds it to a MainPageModel and starts two endless background threads
 * that share that model. Once the Bluetooth reader comes from DependencyService and reports no
 * error, one thread reads it every 100 ms and passes each reading to the model's Data setter,
 * which parses it. The other thread beeps once, then checks the model's Alarm flag each second,
 * clears it and beeps. If getting the reader throws or it reports an error, the constructor
 * returns early and neither thread starts.
 */
using RoboDst.Models;
using System.Diagnostics;
using Xamarin.Forms;

namespace RoboDst
{
    public partial class MainPage : ContentPage
    {
        MainPageModel mainPageModel;
        IReadData bluetoothDevice;
        IBeep beeper;

        public MainPage()
        {
            Debug.AutoFlush = true;

            mainPageModel = new MainPageModel();
            this.BindingContext = mainPageModel;
            InitializeComponent();
            mainPageModel.Data = string.Empty;
            try
            {
                mainPageModel.ErrText = "HC-05 bluetooth cihaz baglantısı..";
                bluetoothDevice = DependencyService.Get<IReadData>();
                // An adapter problem is recorded, not thrown; like a failed connection, it starts
                // no thread.
                mainPageModel.AppError = bluetoothDevice.GetLastErrorText();
                if (mainPageModel.AppError.Length > 0)
                {
                    mainPageModel.ErrText = mainPageModel.AppError;
                    return;
                }
                mainPageModel.ErrText = "HC-05 Bluetooth cihaza baglandi.";
            }
            catch
            {
                mainPageModel.ErrText = "HC-05 Bluetooth cihaz hatasi";
                return;
            }

            beeper = DependencyService.Get<IBeep>();


            var t = new System.Threading.Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        string data = bluetoothDevice.ReadData();
                        // A null reading becomes an empty string, which the Data setter ignores,
                        // so the last good values stay on screen.
                        mainPageModel.Data = data ?? "";
                        mainPageModel.LastDataReceived = System.DateTime.Now.ToLongTimeString();
                    }
                    catch (System.Exception ex)
                    {
                        // Read failures land here, and so do parse errors thrown inside the Data
                        // setter, such as a non-numeric field. They only change ErrText, and the
                        // loop keeps polling.
                        mainPageModel.ErrText = ex == null ? "error" : ex.Message;
                    }

                    System.Threading.Thread.Sleep(100);
                }
            });
            t.IsBackground = true;
            t.Priority = System.Threading.ThreadPriority.Lowest;
            t.Start();

            var t1 = new System.Threading.Thread(() =>
            {
                beeper.PlayBeepAsync().Wait();
                while (true)
                {
                    if (mainPageModel.Alarm)
                    {
                        // The flag is cleared before the beep, so alarms raised several times
                        // within one second collapse into a single beep.
                        mainPageModel.Alarm = false;
                        beeper.PlayBeepAsync().Wait();
                    }
                    System.Threading.Thread.Sleep(1000);
                }
            });
            t1.IsBackground = true;
            t1.Priority = System.Threading.ThreadPriority.Lowest;
            t1.Start();


        }
    }
}
