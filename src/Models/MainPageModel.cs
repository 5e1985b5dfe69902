/*
 * Holds the state shown on the main screen and turns each space-separated line of integers from
 * the device into typed values, display strings and an alarm flag. The Data setter is the entry
 * point. It trims the line and converts every field with Convert.ToInt32, then assigns fields by
 * position through the public setters, but only when there are at least 26 of them. Every setter
 * goes through SetField, which stores the value and raises PropertyChanged only when it changes,
 * so bound views refresh. Alarm is only ever set true in this class; the code reacting to it
 * clears it.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace RoboDst.Models
{
    /// <summary>
    /// Written from MainPage's polling thread and read through bindings; PropertyChanged handlers
    /// run synchronously on whichever thread calls a setter.
    /// </summary>
    public class MainPageModel : INotifyPropertyChanged
    {
        private int _address = 0;
        private int _write = 0;

        private string _data = string.Empty;
        /// <summary>
        /// Any value above zero counts as a device communication error: it raises Alarm on every
        /// reading and adds its text to ErrText.
        /// </summary>
        private int _comError = 0;
        private bool _fan1Running = false;
        private bool _fan2Running = false;
        private string _fan1StatusText = string.Empty;
        private string _fan2StatusText = string.Empty;


        private int _heaterValuePercentage = 0;
        private string _heaterValuePercentageText = string.Empty;

        private bool _evaporationStarted = false;
        private string _evaporationStatusText = string.Empty;

        private int _potVaporTemperature = 0;
        private int _reactorOutputVaporTemperature = 0;
        private string _potVaporTemperatureText = string.Empty;
        private string _reactorOutputVaporTemperatureText = string.Empty;

        private int _fluidOutputTemparature = 0;
        private int _surroundingAirTemparature = 0;
        private string _fluidOutputTemparatureText = string.Empty;
        private string _surroundingAirTemparatureText = string.Empty;

        private int _heaterTemperature = 0;
        private string _heaterTemperatureText = string.Empty;

        private int _tHour = 0;
        private int _tMinute = 0;
        private int _tSecond = 0;
        /// <summary>
        /// Unlike most text fields this starts null and gets a value only with the first full
        /// reading; the same holds for _processStatusText.
        /// </summary>
        private string _processTimeSpan;

        private int _processStatus = 0;
        private string _processStatusText;

        /// <summary>
        /// The previous reading's values are kept so Data can detect a change from 0 to 1 and raise
        /// Alarm once when an alarm appears, not on every reading while it stays set.
        /// </summary>
        private bool _potStilHeatAlarm1 = false;
        private bool _potStilHeatAlarm2 = false;
        private bool _potStilHeatAlarm3 = false;
        private bool _potStilHeatAlarm4 = false;
        private bool _potStilHeatAlarm5 = false;
        private bool _potStilHeatAlarm6 = false;
        public string _potStilHeatAlarmText = string.Empty;

        private bool _waiting = false;
        private string _waitingText = string.Empty;

        private bool _firstGrupFanError = false;
        private bool _heatSensorError = false;
        private string _heatSensorErrorText = string.Empty;
        private bool _boilerHeatOverflow = false;
        private string _boilerHeatOverFlowText = string.Empty;

        /// <summary>
        /// One status line is shared by the page's connection messages, the polling thread's
        /// exception text and the parsed comm error, so whichever writes last is what shows.
        /// </summary>
        private string _errText = string.Empty;

        /// <summary>
        /// Set by Data when a new alarm or an error condition appears; MainPage's beep thread
        /// resets it after noticing it.
        /// </summary>
        private bool _alarm = false;

        /// <summary>
        /// Adapter error text, read back as empty when null and placed at the front of ErrText on
        /// each full reading.
        /// </summary>
        private string _appError = string.Empty;

        /// <summary>
        /// Parses one reading. Input that is blank after trimming spaces, CR and LF is ignored, so
        /// the previous state stays unchanged.
        /// </summary>
        public string Data
        {
            get { return _data; }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    return;
                if (value.Trim(new char[] { ' ', '\r', '\n' }).Length == 0)
                    return;

                // _data keeps the trimmed line even when it has too few fields, so the Data getter
                // returns the last line received, not the last one applied.
                SetField(ref _data, value.Trim(new char[] { ' ', '\r', '\n' }));
                // Convert.ToInt32 throws FormatException on a non-numeric token and
                // OverflowException on one outside the int range. Either exception escapes before
                // any field below is assigned, but after _data has changed. Example: "1 0 0" gives
                // [1, 0, 0], only 3 items, so nothing else is updated.
                var dataList = _data.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries)
                                        .Select(s => Convert.ToInt32(s)).ToList();

                // At least 26 values are needed because the highest index read is 25; any values
                // after index 25 are ignored.
                if (dataList.Count > 25)
                {
                    // Collects edges: set when a watched flag is 1 now but was false in the value
                    // stored from the previous reading.
                    var doAlarm = false;

                    Address = dataList[0];
                    Write = dataList[1];
                    ComError = dataList[2];
                    Fan1Running = dataList[3] == 1;
                    // Fan 1 shows Devrede when field 3 is 1. Otherwise it shows Hata when field 23
                    // is 1, or empty text when neither holds.
                    Fan1StatusText = (dataList[3] == 1 ? "Devrede" : (dataList[23] == 1 ? "Hata" : ""));
                    // Fan2Running accepts any positive value, and the text only tests for zero, so
                    // a value of 2 also counts as running.
                    Fan2Running = dataList[4] > 0;
                    Fan2StatusText = (dataList[4] == 0 ? "" : "Devrede");
                    HeaterValuePercentage = dataList[5];
                    // Example: a field value of 45 becomes "%45".
                    HeaterValuePercentageText = "%" + dataList[5];

                    // The stored _evaporationStarted must be read before the assignment below
                    // overwrites it; otherwise the start of evaporation would never be seen as a
                    // change.
                    if (!_evaporationStarted && dataList[6] == 1)
                        doAlarm = true;

                    EvaporationStarted = dataList[6] == 1;
                    EvaporationStatusText = (dataList[6] == 1 ? "Başladı" : "");

                    PotVaporTemperature = dataList[7];
                    // Temperatures arrive in tenths of a degree: 253 becomes "25.3 C" and -5
                    // becomes "-0.5 C". The decimal separator follows the current culture.
                    PotVaporTemperatureText = (dataList[7] / 10.0).ToString("0.0") + " C";
                    ReactorOutputVaporTemperature = dataList[8];
                    ReactorOutputVaporTemperatureText = (dataList[8] / 10.0).ToString("0.0") + " C";
                    FluidOutputTemparature = dataList[9];
                    FluidOutputTemparatureText = (dataList[9] / 10.0).ToString("0.0") + " C";
                    SurroundingAirTemparature = dataList[10];
                    SurroundingAirTemparatureText = (dataList[10] / 10.0).ToString("0.0") + " C";
                    HeaterTemperature = dataList[11];
                    HeaterTemperatureText = (dataList[11] / 10.0).ToString("0.0") + " C";

                    THour = dataList[12];
                    TMinute = dataList[13];
                    TSecond = dataList[14];
                    // The parts are zero-padded: 1, 5 and 7 become "01:05:07".
                    ProcessTimeSpan = $"{dataList[12]:00}:{dataList[13]:00}:{dataList[14]:00}";

                    // ProcessStatus is assigned first so the switch reads the new value. Codes 1
                    // to 6 map to a mode name, and any other code clears the text.
                    ProcessStatus = dataList[15];
                    switch (ProcessStatus)
                    {
                        case 1:
                            // The backing field is set directly, so the property name is passed
                            // explicitly; otherwise CallerMemberName would report the change as
                            // Data.
                            SetField(ref _processStatusText, "POTSTIL", nameof(ProcessStatusText));
                            break;
                        case 2:
                            SetField(ref _processStatusText, "MSFSTIL", nameof(ProcessStatusText));
                            break;
                        case 3:
                            SetField(ref _processStatusText, "MANUEL KONTROL", nameof(ProcessStatusText));
                            break;
                        case 4:
                            SetField(ref _processStatusText, "KAYNAMA TESTİ", nameof(ProcessStatusText));
                            break;
                        case 5:
                            SetField(ref _processStatusText, "SOĞUTMA", nameof(ProcessStatusText));
                            break;
                        case 6:
                            SetField(ref _processStatusText, "BUHAR STIL", nameof(ProcessStatusText));
                            break;
                        default:
                            SetField(ref _processStatusText, "", nameof(ProcessStatusText));
                            break;
                    }

                    // Each of the six pot still heat alarms raises Alarm on its own 0 to 1 change,
                    // comparing the stored flag before it is overwritten.
                    if (!_potStilHeatAlarm1 && dataList[16] == 1)
                        doAlarm = true;
                    PotStilHeatAlarm1 = dataList[16] == 1;

                    if (!_potStilHeatAlarm2 && dataList[17] == 1)
                        doAlarm = true;
                    PotStilHeatAlarm2 = dataList[17] == 1;

                    if (!_potStilHeatAlarm3 && dataList[18] == 1)
                        doAlarm = true;
                    PotStilHeatAlarm3 = dataList[18] == 1;

                    if (!_potStilHeatAlarm4 && dataList[19] == 1)
                        doAlarm = true;
                    PotStilHeatAlarm4 = dataList[19] == 1;

                    if (!_potStilHeatAlarm5 && dataList[20] == 1)
                        doAlarm = true;
                    PotStilHeatAlarm5 = dataList[20] == 1;

                    if (!PotStilHeatAlarm6 && dataList[21] == 1)
                        doAlarm = true;
                    PotStilHeatAlarm6 = dataList[21] == 1;

                    // The leading comma and space are removed: with alarms 2 and 5 set, ", 2, 5"
                    // becomes "2, 5".
                    PotStilHeatAlarmText = (
                                            (dataList[16] == 1 ? ", 1" : "") +
                                            (dataList[17] == 1 ? ", 2" : "") +
                                            (dataList[18] == 1 ? ", 3" : "") +
                                            (dataList[19] == 1 ? ", 4" : "") +
                                            (dataList[20] == 1 ? ", 5" : "") +
                                            (dataList[21] == 1 ? ", 6" : "")).TrimStart(',', ' ');

                    // Waiting also raises Alarm only when the waiting state begins, not while it
                    // lasts.
                    if (!Waiting && dataList[22] == 1)
                        doAlarm = true;
                    Waiting = dataList[22] == 1;
                    WaitingText = dataList[22] == 1 ? "Beklemede" : "";
                    // Field 23 also decides Fan1StatusText above when fan 1 is not running.
                    FirstGrupFanError = dataList[23] == 1;

                    HeatSensorError = dataList[24] == 1;
                    HeatSensorErrorText = dataList[24] == 1 ? "Hata" : "";

                    BoilerHeatOverflow = dataList[25] == 1;
                    BoilerHeatOverFlowText = dataList[25] == 1 ? "Çok Yüksek" : "";

                    // These error conditions are level-triggered and raise Alarm on every full
                    // reading while they hold, about every 100 ms given the polling loop. doAlarm
                    // covers the edge-triggered ones, which fire once. Alarm is never set false
                    // here.
                    if (doAlarm || ComError > 0 || FirstGrupFanError || HeatSensorError || BoilerHeatOverflow)
                    {
                        Alarm = true;
                    }

                    // Rebuilt from AppError and ComError on each full reading, overwriting any
                    // exception text the polling thread wrote; with neither present it becomes
                    // empty. Example: with no AppError and ComError 2, Trim drops the leading
                    // space and only the comm error text remains.
                    ErrText = ((AppError.Length > 0 ? AppError : "") + " " + (ComError > 0 ? "Cihaz içi Comm Hatası" : "")).Trim();

                }
            }
        }

        public string HeaterValuePercentageText
        {
            get { return _heaterValuePercentageText; }
            set { SetField(ref _heaterValuePercentageText, value); }
        }

        public string EvaporationStatusText
        {
            get { return _evaporationStatusText; }
            set { SetField(ref _evaporationStatusText, value); }
        }

        public string PotVaporTemperatureText
        {
            get { return _potVaporTemperatureText; }
            set { SetField(ref _potVaporTemperatureText, value); }
        }

        public string ReactorOutputVaporTemperatureText
        {
            get { return _reactorOutputVaporTemperatureText; }
            set { SetField(ref _reactorOutputVaporTemperatureText, value); }
        }

        public string FluidOutputTemparatureText
        {
            get { return _fluidOutputTemparatureText; }
            set { SetField(ref _fluidOutputTemparatureText, value); }
        }

        public string SurroundingAirTemparatureText
        {
            get { return _surroundingAirTemparatureText; }
            set { SetField(ref _surroundingAirTemparatureText, value); }
        }

        public string HeaterTemperatureText
        {
            get { return _heaterTemperatureText; }
            set { SetField(ref _heaterTemperatureText, value); }
        }

        public string WaitingText
        {
            get { return _waitingText; }
            set { SetField(ref _waitingText, value); }
        }

        public string HeatSensorErrorText
        {
            get { return _heatSensorErrorText; }
            set { SetField(ref _heatSensorErrorText, value); }
        }

        public string BoilerHeatOverFlowText
        {
            get { return _boilerHeatOverFlowText; }
            set { SetField(ref _boilerHeatOverFlowText, value); }
        }

        public int Address
        {
            get { return _address; }
            set { SetField(ref _address, value); }
        }

        public int Write
        {
            get { return _write; }
            set { SetField(ref _write, value); }
        }

        public int ComError
        {
            get { return _comError; }
            set { SetField(ref _comError, value); }
        }

        public bool Fan1Running
        {
            get { return _fan1Running; }
            set { SetField(ref _fan1Running, value); }
        }

        public string Fan1StatusText
        {
            get { return _fan1StatusText; }
            set { SetField(ref _fan1StatusText, value); }
        }


        public bool Fan2Running
        {
            get { return _fan2Running; }
            set { SetField(ref _fan2Running, value); }
        }

        public string Fan2StatusText
        {
            get { return _fan2StatusText; }
            set { SetField(ref _fan2StatusText, value); }
        }


        public int HeaterValuePercentage
        {
            get { return _heaterValuePercentage; }
            set { SetField(ref _heaterValuePercentage, value); }
        }

        public bool EvaporationStarted
        {
            get { return _evaporationStarted; }
            set { SetField(ref _evaporationStarted, value); }
        }

        public int PotVaporTemperature
        {
            get { return _potVaporTemperature; }
            set { SetField(ref _potVaporTemperature, value); }
        }

        public int ReactorOutputVaporTemperature
        {
            get { return _reactorOutputVaporTemperature; }
            set { SetField(ref _reactorOutputVaporTemperature, value); }
        }

        public int FluidOutputTemparature
        {
            get { return _fluidOutputTemparature; }
            set { SetField(ref _fluidOutputTemparature, value); }
        }

        public int SurroundingAirTemparature
        {
            get { return _surroundingAirTemparature; }
            set { SetField(ref _surroundingAirTemparature, value); }
        }

        public int HeaterTemperature
        {
            get { return _heaterTemperature; }
            set { SetField(ref _heaterTemperature, value); }
        }

        public int THour
        {
            get { return _tHour; }
            set { SetField(ref _tHour, value); }
        }

        public int TMinute
        {
            get { return _tMinute; }
            set { SetField(ref _tMinute, value); }
        }

        public int TSecond
        {
            get { return _tSecond; }
            set { SetField(ref _tSecond, value); }
        }

        public string ProcessTimeSpan
        {
            get { return _processTimeSpan; }
            set { SetField(ref _processTimeSpan, value); }
        }

        public int ProcessStatus
        {
            get { return _processStatus; }
            set { SetField(ref _processStatus, value); }
        }

        public string ProcessStatusText
        {
            get { return _processStatusText; }
            set { SetField(ref _processStatusText, value); }
        }

        public bool PotStilHeatAlarm1
        {
            get { return _potStilHeatAlarm1; }
            set { SetField(ref _potStilHeatAlarm1, value); }
        }

        public string PotStilHeatAlarmText
        {
            get { return _potStilHeatAlarmText; }
            set { SetField(ref _potStilHeatAlarmText, value); }
        }

        public bool PotStilHeatAlarm2
        {
            get { return _potStilHeatAlarm2; }
            set { SetField(ref _potStilHeatAlarm2, value); }
        }

        public bool PotStilHeatAlarm3
        {
            get { return _potStilHeatAlarm3; }
            set { SetField(ref _potStilHeatAlarm3, value); }
        }

        public bool PotStilHeatAlarm4
        {
            get { return _potStilHeatAlarm4; }
            set { SetField(ref _potStilHeatAlarm4, value); }
        }

        public bool PotStilHeatAlarm5
        {
            get { return _potStilHeatAlarm5; }
            set { SetField(ref _potStilHeatAlarm5, value); }
        }

        public bool PotStilHeatAlarm6
        {
            get { return _potStilHeatAlarm6; }
            set { SetField(ref _potStilHeatAlarm6, value); }
        }

        public bool Waiting
        {
            get { return _waiting; }
            set { SetField(ref _waiting, value); }
        }

        public bool FirstGrupFanError
        {
            get { return _firstGrupFanError; }
            set { SetField(ref _firstGrupFanError, value); }
        }

        public bool HeatSensorError
        {
            get { return _heatSensorError; }
            set { SetField(ref _heatSensorError, value); }
        }

        public bool BoilerHeatOverflow
        {
            get { return _boilerHeatOverflow; }
            set { SetField(ref _boilerHeatOverflow, value); }
        }

        public string ErrText
        {
            get { return _errText; }
            set { SetField(ref _errText, value); }
        }

        public bool Alarm
        {
            get { return _alarm; }
            set { SetField(ref _alarm, value); }
        }

        public string AppError
        {
            // A null is read back as empty, so the Length checks in Data and MainPage work after
            // an adapter returns null error text.
            get { return _appError == null ? string.Empty : _appError; }
            set { SetField(ref _appError, value); }
        }

        private string _lastDataReceived = string.Empty;

        /// <summary>
        /// Set by the polling thread after each read, even when Data ignored the reading, using the
        /// current culture's long time format.
        /// </summary>
        public string LastDataReceived
        {
            get { return _lastDataReceived; }
            set { SetField(ref _lastDataReceived, value); }
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Compares with the default equality comparer for T, so strings compare by value. Returns
        /// whether the value changed and raises PropertyChanged only in that case. The name
        /// defaults to the calling property via CallerMemberName.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        /// <summary>
        /// Raises PropertyChanged for the given name without comparing or storing any value.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        #endregion
    }
}
