/*
 * Describes the current, UI and installed cultures plus the local time zone. GetDataImpl builds a
 * keyed collection of four PayloadData entries. GetCulture and GetTimeZone each produce a summary
 * with the identifying fields and a detailed view that adds display names. FormatUtcOffset renders
 * the zone's present offset as text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ZalriLio.Usage.Client.Payload.SessionStarted
{
    internal sealed class LocalizationDataSource : PayloadDataSourceBase
    {
        public LocalizationDataSource(OnDataError onError) : base(false, onError)
        {
        }

        protected override PayloadData GetDataImpl()
        {
            return new PayloadData(
                new Dictionary<string, PayloadData>
                {
                    { "currentCulture", GetCulture(CultureInfo.CurrentCulture) },
                    { "currentUiCulture", GetCulture(CultureInfo.CurrentUICulture) },
                    { "installedUiCulture", GetCulture(CultureInfo.InstalledUICulture) },
                    { "localTimeZone", GetTimeZone(TimeZoneInfo.Local) },
                }
            );
        }

        private PayloadData GetTimeZone(TimeZoneInfo timeZoneInfo)
        {
            var summary = timeZoneInfo.Id;
            // The offset is taken at the current instant, so it includes daylight saving when
            // active, e.g. 02:00 rather than 01:00 in Central European summer time.
            var utcOffset = FormatUtcOffset(timeZoneInfo.GetUtcOffset(DateTimeOffset.Now));
            return new PayloadData(
                new { id = summary, utcOffset = utcOffset },
                new
                {
                    id = summary,
                    utcOffset = utcOffset,
                    displayName = timeZoneInfo.DisplayName,
                    standardName = timeZoneInfo.StandardName,
                    daylightName = timeZoneInfo.DaylightName
                }
            );
        }

        private static string FormatUtcOffset(TimeSpan offset)
        {
            // The hh\:mm format drops the sign, so a minus is prefixed for negative offsets. An
            // offset of -5:30 gives "-05:30", while +1:00 gives "01:00" with no plus sign.
            return (offset < TimeSpan.Zero ? "-" : "") + offset.ToString(@"hh\:mm");
        }

        private PayloadData GetCulture(CultureInfo cultureInfo)
        {
            var summary = cultureInfo.Name;
            var lcid = cultureInfo.LCID;
            return new PayloadData(
                new { name = summary, lcid = lcid },
                new
                {
                    name = summary,
                    lcid = lcid,
                    nativeName = cultureInfo.NativeName,
                    englishName = cultureInfo.EnglishName,
                    iso639 = cultureInfo.ThreeLetterISOLanguageName
                }
            );
        }
    }
}
