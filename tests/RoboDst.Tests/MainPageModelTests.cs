using System;
using System.Collections.Generic;
using RoboDst.Models;
using Xunit;

namespace RoboDst.Tests
{
    /// <summary>
    /// The rules of decoding, through MainPageModel.Data as MainPage's reader thread sets it.
    /// </summary>
    public class MainPageModelTests
    {
        const string Example = "1 0 0 1 0 45 1 253 301 150 220 600 1 5 7 5 0 1 0 0 1 0 0 0 0 0";

        static string Line(params (int field, int value)[] set)
        {
            var fields = new int[26];
            foreach (var (field, value) in set)
            {
                fields[field] = value;
            }
            return string.Join(" ", fields);
        }

        [Fact]
        public void HeatAlarmTextAndProcessTime()
        {
            var model = new MainPageModel { Data = Example };

            Assert.Equal("2, 5", model.PotStilHeatAlarmText);
            Assert.Equal("01:05:07", model.ProcessTimeSpan);
        }

        [Fact]
        public void LinesThatAreNotDecodedLeaveTheValues()
        {
            var model = new MainPageModel { Data = Example };
            var changed = new List<string>();
            model.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            model.Data = " \r\n";
            Assert.Empty(changed);

            model.Data = "1 0 0 1";
            Assert.Equal(new[] { "Data" }, changed);

            changed.Clear();
            Assert.Throws<FormatException>(() => model.Data = Example.Replace("253", "2x3"));
            Assert.Equal(new[] { "Data" }, changed);
            Assert.Equal(25.3.ToString("0.0") + " C", model.PotVaporTemperatureText);
        }

        [Theory]
        [InlineData(1, 0, "Devrede")]
        [InlineData(0, 1, "Hata")]
        [InlineData(0, 0, "")]
        public void Fan1ShowsAnErrorWhenStoppedWithTheFanGroupError(int running, int groupError, string text)
        {
            var model = new MainPageModel { Data = Line((3, running), (23, groupError)) };

            Assert.Equal(text, model.Fan1StatusText);
        }

        [Theory]
        [InlineData(1, "POTSTIL")]
        [InlineData(2, "MSFSTIL")]
        [InlineData(3, "MANUEL KONTROL")]
        [InlineData(4, "KAYNAMA TESTİ")]
        [InlineData(5, "SOĞUTMA")]
        [InlineData(6, "BUHAR STIL")]
        [InlineData(7, "")]
        public void ProcessStatusText(int status, string text)
        {
            var model = new MainPageModel { Data = Line((15, 1)) };
            model.Data = Line((15, status));

            Assert.Equal(text, model.ProcessStatusText);
        }

        [Theory]
        [InlineData(6, false)]
        [InlineData(16, false)]
        [InlineData(17, false)]
        [InlineData(18, false)]
        [InlineData(19, false)]
        [InlineData(20, false)]
        [InlineData(21, false)]
        [InlineData(22, false)]
        [InlineData(2, true)]
        [InlineData(23, true)]
        [InlineData(24, true)]
        [InlineData(25, true)]
        public void AlarmOnARisingEdgeOnceAndOnAFaultOnEveryLine(int field, bool again)
        {
            var model = new MainPageModel { Data = Line() };
            Assert.False(model.Alarm);

            model.Data = Line((field, 1));
            Assert.True(model.Alarm);

            // The beeper thread clears the flag before it beeps.
            model.Alarm = false;
            model.Data = Line((field, 1));
            Assert.Equal(again, model.Alarm);
        }

        [Fact]
        public void ErrTextTellsOfAComError()
        {
            var model = new MainPageModel { ErrText = "HC-05 Bluetooth cihaza baglandi.", AppError = null };

            model.Data = Line((2, 3));
            Assert.Equal("Cihaz içi Comm Hatası", model.ErrText);

            model.Data = Line();
            Assert.Equal(string.Empty, model.ErrText);
        }
    }
}
