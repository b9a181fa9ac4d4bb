/*
 * Checks how the schedule data types read JSON and derive state: the chain's location filtering
 * and logo colour, and a location's sorting, parent links, time-zone math, sales windows and
 * amenity flags. Show times are written as local wall-clock strings built from the current UTC
 * time, so each assertion holds relative to when the test runs rather than to a fixed moment.
 */
using LanlaNex.ScheduleData;
using Newtonsoft.Json;

namespace Tests.Library;

public class ScheduleTests
{
    /// <summary>
    /// Shifts a UTC time by the location's offset and formats it with the sortable "s" pattern,
    /// which carries no zone; with offset -300, 12:00 UTC becomes 07:00.
    /// </summary>
    static string Local(DateTime utc, double offsetMinutes) => utc.AddMinutes(offsetMinutes).ToString("s");

    [Fact]
    public void L1_Chain_filters_drops_zero_locations_and_stamps_chain()
    {
        // Location 300 sits at latitude and longitude 0 and is also in the filter list, so the
        // result shows the zero-position drop happens whatever the filter says.
        var json = """
        {"appTitle":"Velnovia","chainId":"ch9","logoBackgroundForAnimation":"255, 10, 20, 30",
         "theatreFilterList":["100","300"],
         "chainInfo":{"chainId":"ch9","name":"Velnovia","mainCyvora":"100","locations":[
           {"cyvora":"100","name":"Main","lat":40.1,"lon":-75.2},
           {"cyvora":"200","name":"North","lat":41.0,"lon":-74.0},
           {"cyvora":"300","name":"Nowhere","lat":0,"lon":0}]}}
        """;
        var chain = JsonConvert.DeserializeObject<Chain>(json)!;

        Assert.Equal(new[] { "100", "200" }, chain.chainInfo.locations.Select(l => l.cyvora));
        Assert.Equal(new[] { "100" }, chain.chainInfo.filteredLocations.Select(l => l.cyvora));
        Assert.All(chain.chainInfo.locations, l => Assert.Equal("ch9", l.chainId));
        Assert.False(chain.appleLoginEnabled);
        // The four-number string is expected to become rgba of its last three values with alpha 1;
        // a null string instead yields null.
        Assert.Equal("rgba(10, 20, 30, 1)", chain.formattedLogoBackground);
        Assert.Null(JsonConvert.DeserializeObject<Chain>(json.Replace("\"255, 10, 20, 30\"", "null"))!.formattedLogoBackground);
    }

    [Fact]
    public void L2_Schedule_links_titles_and_shows_to_their_location()
    {
        var now = DateTime.UtcNow;
        const double offset = -300;
        // A triple-dollar raw string keeps single and double braces as literal JSON, so only
        // triple braces interpolate.
        var json = $$$"""
        {"location":{"cyvora":"L2","name":"Main","salesAfterShowtimeMinutes":15,
          "extraInfo":{"timeZoneOffsetMinutes":{{{offset}}},"amentityInfo":[
            {"bitIndex":2,"settingIndex":1,"caption":"3D","disclaimer":"Glasses","disclaimerEnabled":true,"disclaimerLocation":1},
            {"bitIndex":3,"settingIndex":1,"caption":"D-Box","disclaimer":"Motion","disclaimerEnabled":false,"disclaimerLocation":1}]},
          "Titles":[
            {"title":"Zephyr","releaseUS":"2020-01-01T00:00:00","shows":[
               {"time":"{{{Local(now.AddMinutes(-10), offset)}}}","id":2,"place":1,"info":[7],"so":false},
               {"time":"{{{Local(now.AddMinutes(-20), offset)}}}","id":1,"place":1,"info":[1],"so":false}]},
            {"title":"Aurora","releaseUS":"2020-01-01T00:00:00","startDateLocation":"{{{Local(now.AddDays(2), offset)}}}",
             "blockSalesBefore":"{{{Local(now.AddHours(1), offset)}}}","shows":[]}]}}
        """;
        var location = JsonConvert.DeserializeObject<Schedule>(json)!.location;
        // Sorting must run before titles and shows are indexed; it puts Aurora ahead of Zephyr and
        // the older show first, although the JSON lists both the other way round.
        location.sortTitlesAndShows();

        Assert.Equal(new[] { "Aurora", "Zephyr" }, location.titles.Select(t => t.title));
        var aurora = location.titles[0];
        var zephyr = location.titles[1];
        Assert.Same(location, zephyr.parent);
        // Aurora's start date is two days ahead and its sales block ends an hour ahead; Zephyr has
        // neither field, so both its flags are false.
        Assert.True(aurora.isComingSoon);
        Assert.True(aurora.AreSalesBlocked);
        Assert.False(zephyr.isComingSoon);
        Assert.False(zephyr.AreSalesBlocked);

        // Sorted by time: the show 20 minutes ago is past the 15 grace minutes, the one 10 minutes ago is not.
        var (older, recent) = (zephyr.shows![0], zephyr.shows[1]);
        Assert.Same(zephyr, older.parent);
        Assert.True(older.IsPast);
        Assert.False(recent.IsPast);
        // The stored time is local, so adding back 300 minutes, the negative of the -300 offset,
        // gives the UTC time.
        Assert.Equal(recent.time.AddMinutes(300), recent.ShowUTCTime);
        Assert.True(recent.IsDisplay && recent.IsSell);
        Assert.True(older.IsDisplay);
        Assert.False(older.IsSell);

        var amenity = Assert.Single(location.extraInfo.GetEnabledAmenities(AmenityInfo.disclaimerWarningLocation.Checkout));
        Assert.Equal("3D", amenity.caption);
        // The recent show's info value 7 has bit 2 set and the older show's 1 does not, which is
        // what splits these results; asking with setting index 0 instead of 1 gives false.
        Assert.True(recent.isAmenityEnabled(amenity));
        Assert.False(older.isAmenityEnabled(amenity));
        Assert.False(recent.isAmenityEnabled(2, 0));
        Assert.Empty(location.extraInfo.GetEnabledAmenities(AmenityInfo.disclaimerWarningLocation.Showtime));
    }

    [Fact]
    public void Shows_without_a_location_offset_compare_local_time_with_utc()
    {
        var show = new Show(DateTime.UtcNow.AddMinutes(-5), 1, 1, new List<int> { 0 }, false);
        var title = new Title("T", "PG", 0, "", "", "", "", new(), new(), new List<Show> { show }, DateTime.UtcNow.AddDays(3), null, DateTime.UtcNow.AddDays(1));
        // The location is discarded: it is built only so its constructor links the title and show
        // to it, leaving them under a location with no time-zone offset.
        new ScheduleLocation("X", "", "", "", "", "", 0, 0, false, 0, null, new(), new List<Title> { title }, new(), new(), null!, null!);

        Assert.Null(show.ShowUTCTime);
        // With no offset the show's local time, five minutes before now, is compared directly with
        // UTC and counts as past.
        Assert.True(show.IsPast);
        Assert.False(title.isComingSoon);
        Assert.False(title.AreSalesBlocked);
    }
}
