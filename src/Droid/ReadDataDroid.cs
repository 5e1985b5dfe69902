/*
 * Reads text from a paired Bluetooth device over an RFCOMM socket and exposes it to Forms code as
 * IReadData. The constructor connects at once, so creating the instance through the
 * DependencyService blocks on the connect. If setup finds no adapter, a disabled adapter or no
 * matching paired device, it stores a message for GetLastErrorText and leaves the socket null;
 * ReadDataAsync then returns an empty string. A connect failure is instead thrown out of the
 * constructor. Reads come either as raw chunks from the socket or as whole lines through the
 * buffered reader.
 */
using Android.Bluetooth;
using RoboDst.Droid;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;


[assembly: Dependency(typeof(ReadDataDroid))]
namespace RoboDst.Droid
{
    public class ReadDataDroid : IReadData, IDisposable
    {
        /// <summary>
        /// Service record UUID passed to the insecure RFCOMM socket; the remote device must offer a
        /// service under it.
        /// </summary>
        const string uUidUniverseProfile = "00001101-0000-1000-8000-00805F9B34FB";

        private BluetoothDevice btdevice;

        private BluetoothSocket _socket;
        private Stream _stream;
        private Java.IO.InputStreamReader _streamReader;
        private Java.IO.BufferedReader _reader;
        private string _err=string.Empty;

        // https://social.msdn.microsoft.com/Forums/en-US/58530b52-3fb5-4099-8d5b-9f15b537f2d9/help-with-bluetooth-connection-to-an-hc05-module-with-xamarinandroid-and-visual-studio
        // https://forums.xamarin.com/discussion/48182/how-to-access-bluetooth-device-in-xamarin-forms

        public ReadDataDroid()
        {
            OpenDeviceConnection();
        }

        public void Dispose()
        {
            // The wrappers are closed in reverse order of creation, reader first and socket last,
            // and each null check covers a setup that stopped early.
            if (_reader != null)
            {
                _reader.Close();
                _reader.Dispose();
            }
            if (_streamReader != null)
            {
                _streamReader.Close();
                _streamReader.Dispose();
            }
            if (_stream != null)
            {
                _stream.Close();
                _stream.Dispose();
            }
            if (_socket != null)
            {
                _socket.Close();
                _socket.Dispose();
            }
            if (btdevice != null)
            {
                btdevice.Dispose();
            }
        }

        async Task<string> IReadData.ReadDataAsync()
        {
            // Returns an empty string rather than throwing when setup failed or the link has
            // dropped.
            if (_socket != null && _socket!.IsConnected && _socket!.InputStream!.CanRead)
            {
                // A socket's stream has no Length, so one read takes what has arrived, up to the
                // buffer's size, and only the bytes that it returned are decoded as ASCII.
                byte[] buffer = new byte[1024];

                int receivedMsgSize = await _socket!.InputStream!.ReadAsync(buffer, 0, buffer.Length);
                return (Encoding.ASCII.GetString(buffer, 0, receivedMsgSize));
            }
            return string.Empty;
        }

        private void Close(IDisposable aConnectedObject)
        {
            if (aConnectedObject == null)
                return;
            try
            {
                aConnectedObject!.Dispose();
            }
            catch (Exception)
            {
                throw;
            }
            aConnectedObject = null;
        }

        public string ReadData()
        {
            try
            {
                // Blocks until a full line has arrived and needs the reader built by a successful
                // connect. A Java IOException comes back as a plain Exception that carries only
                // its message.
                return _reader!.ReadLine();
            }
            catch (Java.IO.IOException ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private void OpenDeviceConnection()
        {
            try
            {
                BluetoothAdapter btAdapter = BluetoothAdapter.DefaultAdapter;
                if (btAdapter == null)
                {
                    this._err = "No Bluetooth adapter found.";
                    return;
                }
                if (!btAdapter.IsEnabled)
                {
                    _err = "Bluetooth adapter is not enabled.";
                    return;
                }
                // HC-05
                btdevice = btAdapter.BondedDevices.Where(bd => bd.Name == "HC-05").FirstOrDefault();
                if (btdevice == null)
                {
                    _err = "No paired HC-05 device found.";
                    return;
                }

                _socket = btdevice.CreateInsecureRfcommSocketToServiceRecord(Java.Util.UUID.FromString(uUidUniverseProfile));
                // Connect blocks until the link is up or throws an IOException, which is handled
                // below.
                _socket.Connect();

                _stream = _socket.InputStream;
                _streamReader = new Java.IO.InputStreamReader(_stream);
                _reader = new Java.IO.BufferedReader(_streamReader);

            }
            catch (Java.IO.IOException ex)
            {
                Close(_socket);
                Close(_stream);
                Close(_streamReader);

                throw ex;
            }
        }

        public string GetLastErrorText()
        {
            return _err;
        }
    }
}
