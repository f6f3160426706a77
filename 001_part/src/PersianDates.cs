using System;
using System.Globalization;

/// <summary>
/// dates in the Persian calendar
/// </summary>
sealed class PersianDates
{
    private static readonly PersianCalendar calendar = new PersianCalendar();

    private static readonly string[] monthNames = new[]
    {
        "فروردین", "اردیبهشت", "خرداد", "تیر", "مرداد", "شهریور",
        "مهر", "آبان", "آذر", "دی", "بهمن", "اسفند"
    };

    /// <summary>
    /// today as yyyy/MM/dd
    /// </summary>
    public static string GetPersianToday()
    {
        return ToText(DateTime.Now, false);
    }

    /// <summary>
    /// A feed item's pubDate (RFC 822, e.g. "Tue, 10 Nov 2009 08:30:00 +0000") as local
    /// yyyy/MM/dd HH:mm in the Persian calendar. Text that is no date comes back as it is.
    /// </summary>
    public static string ToPersianDateText(string pubDate)
    {
        if (string.IsNullOrEmpty(pubDate)) { return string.Empty; }
        DateTimeOffset date;
        string text = pubDate.Trim();
        // RFC 822 writes the offset without a colon (+0430); DateTimeOffset wants +04:30.
        if (text.Length > 5 && (text[text.Length - 5] == '+' || text[text.Length - 5] == '-'))
        {
            text = text.Insert(text.Length - 2, ":");
        }
        if (!DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
        {
            Logger.WriteLog("Not a date: " + pubDate, Logger.LogLevel.ErorrCore);
            return pubDate;
        }
        return ToText(date.LocalDateTime, true);
    }

    /// <summary>
    /// name of a Persian month, 1 to 12
    /// </summary>
    public static string GetPersianMonthName(int month)
    {
        return monthNames[month - 1];
    }

    private static string ToText(DateTime date, bool withTime)
    {
        string text = string.Format("{0:0000}/{1:00}/{2:00}", calendar.GetYear(date), calendar.GetMonth(date), calendar.GetDayOfMonth(date));
        return withTime ? text + date.ToString(" HH:mm", CultureInfo.InvariantCulture) : text;
    }
}
