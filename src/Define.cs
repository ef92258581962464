using System;

/// <summary>
/// Shared display texts.
/// </summary>
public static class Define
{
    static readonly MultiLanguageString JustNow = new MultiLanguageString("เมื่อสักครู่", "Just now", "刚刚");
    static readonly MultiLanguageString MinutesAgo = new MultiLanguageString("{0} นาทีที่แล้ว", "{0} minutes ago", "{0} 分钟前");
    static readonly MultiLanguageString HoursAgo = new MultiLanguageString("{0} ชั่วโมงที่แล้ว", "{0} hours ago", "{0} 小时前");
    static readonly MultiLanguageString DaysAgo = new MultiLanguageString("{0} วันที่แล้ว", "{0} days ago", "{0} 天前");

    /// <summary>
    /// How long ago a time was, in the current language: under a minute "Just now", then minutes,
    /// hours, days up to 30, and the date itself after that.
    /// </summary>
    public static string GetPassTimeText(DateTime time)
    {
        TimeSpan passed = DateTime.Now - time;
        if (passed.TotalMinutes < 1)
            return JustNow.GetByLanguage();
        if (passed.TotalHours < 1)
            return string.Format(MinutesAgo.GetByLanguage(), (int)passed.TotalMinutes);
        if (passed.TotalDays < 1)
            return string.Format(HoursAgo.GetByLanguage(), (int)passed.TotalHours);
        if (passed.TotalDays < 30)
            return string.Format(DaysAgo.GetByLanguage(), (int)passed.TotalDays);
        return time.ToString("dd/MM/yyyy");
    }
}
