/*
 * Checks the input formatter through string.Format, with the formatter as provider, which hands it
 * the text after the colon as the format. The law file number layout depends on a flag written
 * into a temporary settings file named by DMS_INI.
 */
using System;
using System.IO;
using Torderel.PeldeRel.Shared.Interfaces;
using Torderel.PeldeRel.Shared.Saperion.Presentation.UtilityHelper;
using Xunit;

namespace SaperionPresentation.Tests
{
    /// <summary>Points DMS_INI at a settings file of its own; the one class that reads the settings.</summary>
    public class InputFormatterTests : IDisposable
    {
        private readonly string _iniPath = Path.GetTempFileName();

        public InputFormatterTests()
        {
            DmsServiceProvider.Register(typeof(DmsServiceProvider).Assembly);
            Environment.SetEnvironmentVariable("DMS_INI", _iniPath);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DMS_INI", null);
            File.Delete(_iniPath);
        }

        private string Format(string format, string input, bool newLawFileNumbers = false)
        {
            // Rewritten before each call so the formatter sees the flag value asked for.
            File.WriteAllText(_iniPath, "[TORDEREL MaskControlSetting]\r\nNEW_LAWFILENUMBERSEM=" + (newLawFileNumbers ? "true" : "FALSE") + "\r\n");
            return string.Format(new InputFormatter(), "{0:" + format + "}", input);
        }

        [Fact]
        public void FormatsAnOrderNumber()
        {
            // The two-digit year 26 becomes 2026, and the number 42 is padded to six digits.
            Assert.Equal("2026 - 000042", Format("ordernumber", "26-42"));
        }

        [Fact]
        public void ExpandsTwoDigitYearsAbove80IntoThe1900s()
        {
            Assert.Equal("2080 - 000001", Format("ORDERNUMBER", "80 1"));
            // 80 maps to 2080 but 81 maps to 1981; space and slash work as separators just like
            // the dash.
            Assert.Equal("1981 - 000001", Format("ORDERNUMBER", "81/1"));
        }

        [Fact]
        public void FormatsALawFileNumberInTheOldLayout()
        {
            // Missing parts take defaults: 4711-89 gives 004711-1989 with /001:00 appended.
            Assert.Equal("004711-1989/001:00", Format("LAWFILENUMBER", "4711-89"));
            Assert.Equal("004711-1989/002:01", Format("LAWFILENUMBER", "4711-89/2:1"));
        }

        [Fact]
        public void FormatsALawFileNumberInTheNewLayout()
        {
            Assert.Equal("000001-1993/002:01", Format("LAWFILENUMBER", "1-93/2:1", true));
            // In the new layout a third dash-separated part becomes /002, and no colon part is
            // added.
            Assert.Equal("000001-1993/002", Format("LAWFILENUMBER", "1-93-2", true));
        }

        [Fact]
        public void FormatsALawFileRegisterNumberWithATwoDigitYear()
        {
            Assert.Equal("00005-03", Format("LAWFILEREGISTERNUMBER", "5-3"));
        }

        [Fact]
        public void LeavesFormattedNumbersAndUnknownFormatsAlone()
        {
            Assert.Equal("2026 - 000042", Format("ORDERNUMBER", "2026 - 000042"));
            // An unknown format returns the input unchanged.
            Assert.Equal("26-42", Format("DATE", "26-42"));
        }
    }
}
