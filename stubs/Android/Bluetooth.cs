// Stand-in for Mono.Android's Bluetooth types. The setting BLUETOOTH_ADAPTER ("none" or "off")
// chooses the adapter; BLUETOOTH_PAIRED lists the paired devices as NAME=FILE pairs separated by
// ';', and a device's FILE holds what it sends (a FIFO gives a live feed).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Android.Bluetooth
{
    public class BluetoothAdapter : Java.Lang.Object
    {
        public static BluetoothAdapter DefaultAdapter
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("BLUETOOTH_ADAPTER");
                return setting == "none" ? null : new BluetoothAdapter { IsEnabled = setting != "off" };
            }
        }

        public bool IsEnabled { get; private set; }

        public ICollection<BluetoothDevice> BondedDevices
        {
            get
            {
                return (Environment.GetEnvironmentVariable("BLUETOOTH_PAIRED") ?? string.Empty)
                    .Split(';', StringSplitOptions.RemoveEmptyEntries)
                    .Select(pair => pair.Split('=', 2))
                    .Select(parts => new BluetoothDevice(parts[0], parts.Length > 1 ? parts[1] : string.Empty))
                    .ToList();
            }
        }
    }

    public class BluetoothDevice : Java.Lang.Object
    {
        private readonly string _file;

        internal BluetoothDevice(string name, string file)
        {
            Name = name;
            _file = file;
        }

        public string Name { get; }

        public BluetoothSocket CreateInsecureRfcommSocketToServiceRecord(Java.Util.UUID uuid)
        {
            return new BluetoothSocket(_file);
        }
    }

    public class BluetoothSocket : Java.Lang.Object
    {
        private readonly string _file;

        internal BluetoothSocket(string file)
        {
            _file = file;
        }

        public Stream InputStream { get; private set; }

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Opens the device's file; on a FIFO this waits for the writer, as a connect waits for the
        /// link.
        /// </summary>
        public void Connect()
        {
            try
            {
                InputStream = File.OpenRead(_file);
            }
            catch (IOException ex)
            {
                throw new Java.IO.IOException(ex.Message);
            }
            IsConnected = true;
        }

        public void Close()
        {
            InputStream?.Close();
            IsConnected = false;
        }

        public override void Dispose()
        {
            Close();
        }
    }
}
