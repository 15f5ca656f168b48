/*
 * Formats dates the way the DMS index fields hold them.
 */
using System;
using System.Globalization;

namespace Torderel.PeldeRel.DocTrayPlugIn.Business
{
  public static class DateTimeHelper
  {
    /// <summary>
    /// The date as dd.MM.yyyy, or an empty string without a date
    /// </summary>
    public static string ToDmsDateString(DateTime? date)
    {
      return date.HasValue ? date.Value.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) : string.Empty;
    }

    /// <summary>
    /// Date and time of a remark as dd.MM.yyyy HH:mm
    /// </summary>
    public static string ToDmsRemarkString(DateTime dateTime)
    {
      return dateTime.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
    }
  }
}
