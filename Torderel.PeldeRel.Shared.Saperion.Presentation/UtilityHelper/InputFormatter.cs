/*
 * Formats order and case-file numbers typed into mask fields into fixed digit layouts when it is
 * used as a custom formatter with string.Format. GetFormat hands out the instance itself, and
 * Format dispatches on the format name to one formatter per kind of number. Each formatter leaves
 * text alone when it already contains the target pattern. Otherwise it splits the input at its
 * separators, pads the parts with zeros and expands the year through YearNumberFormatter. The
 * case-file number switches between two layouts according to a configuration value, read through a
 * configuration service that is fetched on first use and kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Torderel.PeldeRel.Shared.Interfaces;
using Torderel.PeldeRel.Shared.Saperion.Data;

namespace Torderel.PeldeRel.Shared.Saperion.Presentation.UtilityHelper
{
    /// <summary>
    /// Determines the input format for AJ-/Orders/Lawfiles numbers agency
    /// </summary>
    public class InputFormatter : IFormatProvider, ICustomFormatter
    {
        private IDmsConfigurationHandler dmsConfigurationHandler;

        /// <summary>
        /// Returns an instance of this class if the formatType is of type ICustomFormatter
        /// </summary>
        /// <param name="formatType"></param>
        /// <returns></returns>
        public object GetFormat(Type formatType)
        {
            // Only requests for ICustomFormatter get this instance; string.Format then calls
            // Format for every placeholder.
            if (formatType == typeof(ICustomFormatter))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Formats a input (of the dms's mandate preset) to the desired output value.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="arg"></param>
        /// <param name="formatProvider"></param>
        /// <returns></returns>
        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            // Returning null for any other provider makes string.Format fall back to the
            // argument's own formatting.
            if (!Equals(formatProvider))
            {
                return null;
            }

            // Convert.ToString turns null into an empty string, so null and empty arguments both
            // yield an empty result.
            string inputString = Convert.ToString(arg);
            if (string.IsNullOrEmpty(inputString))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(format))
            {
                format = "NONE";
            }
            // Upper-casing makes the format names case-insensitive; a missing format and any
            // unknown name fall through the switch and return the input text unchanged.
            format = format.ToUpper();

            switch (format)
            {
                case ("ORDERNUMBER"):
                    inputString = OrderFormatter(inputString);
                    break;
                case ("LAWFILENUMBER"):
                // The setting is compared with TRUE without regard to case; when it is missing,
                // the default FALSE selects the older layout.
                if (DmsConfigurationHandler.GetConfigurationValue("TORDEREL MaskControlSetting", "NEW_LAWFILENUMBERSEM", "FALSE").ToUpper().Equals("TRUE"))
                {
                    inputString = LawFileNumberFormatterNew(inputString);
                }
                else
                {
                    inputString = LawFileNumberFormatter(inputString);
                }
                    break;

                case ("LAWFILEREGISTERNUMBER"):
                    inputString = LawFileRegisterNumberFormatter(inputString);
                    break;
            }
            return inputString;
        }

        private IDmsConfigurationHandler DmsConfigurationHandler
        {
            get
            {
                // A null from the service provider is not kept, so the lookup is tried again on
                // the next access.
                if (dmsConfigurationHandler == null)
                {
                    dmsConfigurationHandler = DmsServiceProvider.GetService<IDmsConfigurationHandler>();
                }
                return dmsConfigurationHandler;
            }
        }

        /// <summary>
        /// Formats the orders.
        /// </summary>
        /// <param name="inputString">mandate-year - number</param>
        /// <returns></returns>
        private string OrderFormatter(string inputString)
        {
            // The pattern is not anchored, so any text that contains four digits, a spaced dash
            // and six digits is returned as it is.
            Regex formattedRegex = new Regex(@"[0-9]{4}\s[-]\s[0-9]{6}", RegexOptions.IgnoreCase);

            if (!formattedRegex.IsMatch(inputString))
            {
                IList<string> parts = GetValidParts(inputString);

                // A successful split always has at least two parts, so parts[1] exists, and any
                // further parts are ignored. Example: "89-42" becomes "1989 - 000042" and "5 42"
                // becomes "2005 - 000042". Text without a dash, a slash or a single space comes
                // back unchanged.
                if (parts.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();

                    string year = parts[0].Trim();
                    string number = parts[1].Trim();

                    sb.Append(YearNumberFormatter(year));
                    sb.Append(" - ");
                    sb.Append(number.PadLeft(6, '0'));
                    inputString = sb.ToString();
                }
            }
            return inputString;
        }

        /// <summary>
        /// Formats the lawfiles.
        /// </summary>
        /// <param name="inputString">number-year/registerNumber:subregisterNumber;</param>
        /// <returns>e.g. 471123-1989/001:00</returns>
        private string LawFileNumberFormatter(string inputString)
        {
            // Text that already contains the six-digit number, year, three-digit register and
            // two-digit sub-register is left untouched.
            Regex formattedRegex = new Regex(@"[0-9]{6}[-][0-9]{4}[/][0-9]{3}[:][0-9]{2}");

            if (!formattedRegex.IsMatch(inputString))
            {
                IList<string> parts = GetValidParts(inputString);

                // The first part is the number and the second the year with the register and
                // sub-register typed after it, or /001:00 when none is typed; for example, "4711-89"
                // becomes "004711-1989/001:00" and "4711-89/2:1" becomes "004711-1989/002:01".
                if (parts.Count > 0)
                {
                    string number = parts[0].Trim();
                    string[] yearAndRegister = parts[1].Trim().Split('/', ':');
                    string yearNumber = YearNumberFormatter(yearAndRegister[0]);

                    StringBuilder sb = new StringBuilder();
                    sb.Append(number.PadLeft(6, '0'));
                    sb.Append('-');
                    sb.Append(yearNumber);
                    sb.Append('/');
                    sb.Append(yearAndRegister.Length > 1 ? yearAndRegister[1].PadLeft(3, '0') : "001");
                    sb.Append(':');
                    sb.Append(yearAndRegister.Length > 2 ? yearAndRegister[2].PadLeft(2, '0') : "00");

                    inputString = sb.ToString();
                }
                // The block above does not change parts, so this runs only when no separator was
                // found: the whole text is the number and the year is the current one, so "5"
                // becomes "000005-", the current year and "/001:00".
                if (parts.Count == 0)
                {
                    string number = inputString;
                    string yearNumber = string.Empty;
                    yearNumber = YearNumberFormatter(yearNumber);

                    StringBuilder sb = new StringBuilder();
                    sb.Append(number.PadLeft(6, '0'));
                    sb.Append('-');
                    sb.Append(yearNumber);
                    sb.Append("/001:00");

                    inputString = sb.ToString();
                }
            }
            return inputString;
        }

        /// <summary>
        /// Holds the four pieces of a case-file number as text; the two-argument constructor leaves
        /// location and underlocation empty.
        /// </summary>
        public struct LawFileNumber
        {
            public LawFileNumber(string number, string year, string location, string underlocation)
            {
                this.number = number;
                this.year = year;
                this.location = location;
                this.underlocation = underlocation;
            }

            public LawFileNumber(string number, string year)
            {
                this.number = number;
                this.year = year;
                location = string.Empty;
                underlocation = string.Empty;
            }

            public string number;
            public string year;
            public string location;
            public string underlocation;
        }

        /// <summary>
        /// Formats the lawfiles.
        /// </summary>
        /// <param name="inputString">number-year/location:underlocation;</param>
        /// <returns>000001-1993/000:00</returns>
        private string LawFileNumberFormatterNew(string inputString)
        {
            //Number-Year/Location:underLocation
            Regex formattedRegex = new Regex(@"[0-9]{6}[-][0-9]{4}[/][0-9]{3}[:][0-9]{2}");
            if (formattedRegex.IsMatch(inputString))
            {
                return inputString;
            }

            // Each branch below fills f field by field and only reads fields it has already
            // assigned.
            LawFileNumber f;
            //Number-Year/Location:
            Regex partialFormattedRegex = new Regex(@"\d+[-]\d+[/]\d+[:]\d+");
            // The patterns are unanchored and tried from most to least specific. The order matters
            // because a shorter pattern such as \d+[-]\d+ also matches the longer forms.
            if (partialFormattedRegex.IsMatch(inputString))
            {
                // The pieces are cut at the first '-', '/' and ':' of the whole text, not at the
                // regex match; for example, "1-93/2:1" becomes "000001-1993/002:01".
                f.number = inputString.Substring(0, inputString.IndexOf('-'));
                f.year = inputString.Substring(inputString.IndexOf('-') + 1, inputString.IndexOf('/') - (inputString.IndexOf('-') + 1));
                f.location = inputString.Substring(inputString.IndexOf('/') + 1, inputString.IndexOf(':') - inputString.IndexOf('/') - 1);
                f.underlocation = inputString.Substring(inputString.IndexOf(':') + 1);

                StringBuilder sb = new StringBuilder();

                sb.Append(f.number.PadLeft(6, '0'));
                sb.Append('-');
                sb.Append(YearNumberFormatter(f.year));
                sb.Append('/');
                sb.Append(f.location.PadLeft(3, '0'));
                sb.Append(":");
                sb.Append(f.underlocation.PadLeft(2, '0'));

                inputString = sb.ToString();
                return inputString;
            }

            //Number-Year-Location-underLocation
            Regex nonDelimitedRegex = new Regex(@"\d+[-]\d+[-]\d+[-]\d+");
            // Four dash-separated numbers give the same layout as the slash and colon form:
            // "1-93-2-1" becomes "000001-1993/002:01".
            if (nonDelimitedRegex.IsMatch(inputString))
            {
                int index1st = inputString.IndexOf('-');
                int index2nd = inputString.IndexOf('-', index1st + 1);
                int index3rd = inputString.IndexOf('-', index2nd + 1);
                f.number = inputString.Substring(0, index1st);
                f.year = inputString.Substring(index1st + 1, index2nd - (index1st + 1));
                f.location = inputString.Substring(index2nd + 1, index3rd - (index2nd + 1));
                f.underlocation = inputString.Substring(index3rd + 1);

                StringBuilder sb = new StringBuilder();

                sb.Append(f.number.PadLeft(6, '0'));
                sb.Append('-');
                sb.Append(YearNumberFormatter(f.year));
                sb.Append('/');
                sb.Append(f.location.PadLeft(3, '0'));
                sb.Append(":");
                sb.Append(f.underlocation.PadLeft(2, '0'));

                inputString = sb.ToString();
                return inputString;
            }

            //Number-Year-Location
            Regex nonDelimitedFormattedRegex = new Regex(@"\d+[-]\d+[-]\d+");
            // Three dash-separated numbers give number, year and location without an
            // underlocation: "1-93-2" becomes "000001-1993/002".
            if (nonDelimitedFormattedRegex.IsMatch(inputString))
            {
                int index1st = inputString.IndexOf('-');
                f.number = inputString.Substring(0, index1st);
                f.year = inputString.Substring(index1st + 1, inputString.IndexOf('-', index1st + 1) - (index1st + 1));
                f.location = inputString.Substring(inputString.IndexOf('-', index1st + 1) + 1);
                f.underlocation = "";
                StringBuilder sb = new StringBuilder();

                sb.Append(f.number.PadLeft(6, '0'));
                sb.Append('-');
                sb.Append(YearNumberFormatter(f.year));
                sb.Append('/');
                sb.Append(f.location.PadLeft(3, '0'));

                inputString = sb.ToString();
                return inputString;
            }

            //Number-Year/Location
            Regex dashSlashFormattedRegex = new Regex(@"\d+[-]\d+[/]\d+");
            // The dash and slash form gives the same three pieces: "1-93/2" becomes
            // "000001-1993/002".
            if (dashSlashFormattedRegex.IsMatch(inputString))
            {
                int index1st = inputString.IndexOf('-');
                f.number = inputString.Substring(0, index1st);
                f.year = inputString.Substring(index1st + 1, inputString.IndexOf('/', index1st + 1) - (index1st + 1));
                f.location = inputString.Substring(inputString.IndexOf('/', index1st + 1) + 1);
                f.underlocation = "";

                StringBuilder sb = new StringBuilder();

                sb.Append(f.number.PadLeft(6, '0'));
                sb.Append('-');
                sb.Append(YearNumberFormatter(f.year));
                sb.Append('/');
                sb.Append(f.location.PadLeft(3, '0'));

                inputString = sb.ToString();

                return inputString;
            }

            //Number-Year
            Regex nonDelimitedformattedRegex = new Regex(@"\d+[-]\d+");
            // Everything after the first dash is taken as the year, and a non-numeric year becomes
            // the current one; "1-93" becomes "000001-1993".
            if (nonDelimitedformattedRegex.IsMatch(inputString))
            {
                f.number = inputString.Substring(0, inputString.IndexOf('-'));
                f.year = inputString.Substring(inputString.IndexOf('-') + 1);
                f.location = "";
                f.underlocation = "";

                StringBuilder sb = new StringBuilder();

                sb.Append(f.number.PadLeft(6, '0'));
                sb.Append('-');
                sb.Append(YearNumberFormatter(f.year));

                inputString = sb.ToString();

                return inputString;
            }

            //Number/Year
            Regex dashlessSlashFormattedRegex = new Regex(@"\d+[/]\d+");
            // A slash instead of the dash gives the same layout: "1/93" becomes "000001-1993".
            if (dashlessSlashFormattedRegex.IsMatch(inputString))
            {
                f.number = inputString.Substring(0, inputString.IndexOf('/'));
                f.year = inputString.Substring(inputString.IndexOf('/') + 1);
                f.location = "";
                f.underlocation = "";

                StringBuilder sb = new StringBuilder();

                sb.Append(f.number.PadLeft(6, '0'));
                sb.Append('-');
                sb.Append(YearNumberFormatter(f.year));

                inputString = sb.ToString();

                return inputString;
            }

            //Number
            Regex numberOnlyFormattedRegex = new Regex(@"\d+");
            // Any run of digits makes the whole text the number, padded to six places, so "12"
            // becomes "000012"; text without digits falls through and is returned unchanged.
            if (numberOnlyFormattedRegex.IsMatch(inputString))
            {
                f.number = inputString.Substring(0);
                f.year = string.Empty;
                f.location = "";
                f.underlocation = "";

                StringBuilder sb = new StringBuilder();

                sb.Append(f.number.PadLeft(6, '0'));

                inputString = sb.ToString();

                return inputString;
            }

            return inputString;
        }

        /// <summary>
        /// Formats the lawfiles.
        /// </summary>
        /// <param name="inputString">number-year</param>
        /// <returns>e.g. 00005-89</returns>
        private string LawFileRegisterNumberFormatter(string inputString)
        {
            // The check expects a spaced dash, while the output below has none; output such as
            // "00005-89" therefore goes through the split again and comes back the same.
            Regex formattedRegex = new Regex(@"[0-9]{5}\s[-]\s[0-9]{2}");

            if (!formattedRegex.IsMatch(inputString))
            {
                IList<string> parts = GetValidParts(inputString);
                if (parts.Count > 0)
                {
                    string number = parts[0].Trim();
                    string yearNumber = parts[1].Trim();
                    yearNumber = YearNumberFormatter(yearNumber);

                    StringBuilder sb = new StringBuilder();
                    sb.Append(number.PadLeft(5, '0'));
                    sb.Append('-');
                    // Keeps the last two digits of the expanded year: "5-89" becomes "00005-89"
                    // and "5-3" becomes "00005-03".
                    sb.Append(yearNumber.Substring(yearNumber.Length - 2, 2));
                    inputString = sb.ToString();
                }
                // Runs only when no separator was found; the year is then the current one,
                // shortened to two digits.
                if (parts.Count == 0)
                {
                    string number = inputString;
                    string yearNumber = string.Empty;
                    yearNumber = YearNumberFormatter(yearNumber);

                    StringBuilder sb = new StringBuilder();
                    sb.Append(number.PadLeft(5, '0'));
                    sb.Append('-');
                    sb.Append(yearNumber.Substring(yearNumber.Length - 2, 2));
                    inputString = sb.ToString();
                }
            }
            return inputString;
        }

        /// <summary>
        /// Numbers 0 to 80 become 2000 to 2080, and 81 to 99 become 1981 to 1999. Other numbers,
        /// such as 1989 or 123, are kept, and non-numeric or empty text gives the current year. The
        /// second test never fires for a value raised by the first, since that value is already
        /// above 99.
        /// </summary>
        private string YearNumberFormatter(string yearNumber)
        {
            int tempYear;
            if (int.TryParse(yearNumber, out tempYear))
            {
                if (tempYear >= 0 && tempYear <= 80)
                {
                    tempYear += 2000;
                }
                if (tempYear > 80 && tempYear <= 99)
                {
                    tempYear += 1900;
                }
            }
            else
            {
                tempYear = DateTime.Now.Year;
            }
            return Convert.ToString(tempYear);
        }

        /// <summary>
        /// Tries the separators in a fixed order: dash, then slash, then a single space, and the
        /// Count checks stop a later split once one has succeeded. A successful split returns at
        /// least two parts, possibly empty ones, and an empty list means no separator applies.
        /// Example: "1/2-3" splits only at the dash into "1/2" and "3", and "1 2 3" has two spaces
        /// and is not split.
        /// </summary>
        private IList<string> GetValidParts(string inputString)
        {
            IList<string> parts = new List<string>();

            // split by '-'
            if (inputString.Contains('-') && parts.Count == 0)
            {
                parts = inputString.Split('-').ToList();
            }
            // split by '/'
            if (inputString.Contains('/') && parts.Count == 0)
            {
                parts = inputString.Split('/').ToList();
            }
            // split by ' '
            if (inputString.Count(c => (c == ' ')) == 1 && parts.Count == 0)
            {
                parts = inputString.Split(' ').ToList();
            }
            return parts;
        }
    }
}
