/*
 * Checks the value converters behind the unit rows and the formatted times, duration and address
 * of a mileage-log trip. The converters are called directly with the invariant culture. Expected
 * texts are built from resource keys translated through Ui.T.
 */
using System;
using System.Globalization;
using Shared.Daos;
using Shared.Model;
using Shared.Pages.Converters;
using Xamarin.Forms;
using Xunit;

namespace Tests
{
    /// <summary>The rules the unit rows and the mileage log show their values by.</summary>
    [Collection("app")]
    public class RuleTests
    {
        /// <summary>
        /// The fixture is taken only to join the collection. xUnit builds a new instance for each
        /// test, so Ui.StartApp runs before every test.
        /// </summary>
        public RuleTests(AppFixture app)
        {
            Ui.StartApp();
        }

        /// <summary>
        /// Each case gives an age in minutes in the past and the expected count plus resource key,
        /// separated by one space.
        /// </summary>
        [Theory]
        [InlineData(-1, "1 unitlist_minute")]
        [InlineData(-59, "59 unitlist_minutes")]
        [InlineData(-60, "1 unitlist_hour")]
        [InlineData(-23 * 60, "23 unitlist_hours")]
        [InlineData(-24 * 60, "1 unitlist_day")]
        [InlineData(-50 * 60, "2 unitlist_days")]
        public void TheAgeOfAPositionIsShownInWholeMinutesHoursOrDays(int minutes, string expected)
        {
            var parts = expected.Split(' ');
            // The extra second places the time just past each mark, which shows the value is cut
            // down to whole units. For example, -60 minutes becomes 60 min 1 s, shown as 1 hour.
            // -50*60 becomes 50 hours, shown as 2 days.
            var text = new GmtToCurrentTime().Convert(DateTime.Now.AddMinutes(minutes).AddSeconds(-1), typeof(string), null, CultureInfo.InvariantCulture);
            Assert.Equal(parts[0] + " " + Ui.T(parts[1]), text);
        }

        [Fact]
        public void AnUnsetTimeHasNoAgeAndOnlyATimeOverADayOldWarns()
        {
            // DateTime.MinValue counts as unset and gives an empty text.
            Assert.Equal("", new GmtToCurrentTime().Convert(DateTime.MinValue, typeof(string), null, CultureInfo.InvariantCulture));
            var converter = new GmtTimeOlderColor { NormalColor = Color.Black, WarningColor = Color.Red };
            // 23 hours keeps the normal colour and 25 hours gives the warning colour, so the limit
            // lies between them.
            Assert.Equal(Color.Black, converter.Convert(DateTime.Now.AddHours(-23), typeof(Color), null, CultureInfo.InvariantCulture));
            Assert.Equal(Color.Red, converter.Convert(DateTime.Now.AddHours(-25), typeof(Color), null, CultureInfo.InvariantCulture));
            var satellites = new SatelliteToColorConverter { NormalColor = Color.Black, ZeroColor = Color.Red };
            // Only zero satellites gives ZeroColor; one satellite is already normal.
            Assert.Equal(Color.Red, satellites.Convert(0, typeof(Color), null, CultureInfo.InvariantCulture));
            Assert.Equal(Color.Black, satellites.Convert(1, typeof(Color), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void ATripUnderWayHasNoDurationAndAnAddresslessEndShowsBlank()
        {
            var start = new Location(new DateTime(2026, 3, 2, 8, 15, 0), null, "Vej 1", "2620", "Albertslund", 55.6, 12.3);
            // A default timestamp with no address marks the end of a trip still under way.
            var open = new Location(default(DateTime), null, null, null, null, 0, 0);
            var trip = new LogRoute("1", "9", 1999, Dao.RemoteState.PRIVATE, "", "", start, open);
            // Without an end time, both end time and duration show "--:--". The missing address
            // shows as a single space.
            Assert.Equal(("08:15", "--:--", "--:--", " ", 1), (trip.StartTime, trip.EndTime, trip.Duration, trip.EndLocation.LongAddress, trip.TripKM));
            trip.EndLocation = new Location(start.Timestamp.AddMinutes(95), null, "Vej 2", "4000", "Roskilde", 55.6, 12.1);
            // 95 minutes give "(01:35)", and the address reads "street, postcode city".
            Assert.Equal(("(01:35)", "Vej 2, 4000 Roskilde"), (trip.Duration, trip.EndLocation.LongAddress));
        }
    }
}
