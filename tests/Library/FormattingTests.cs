/*
 * Checks the currency, number and date helpers against fixed inputs. Amounts stored as hundredths
 * are formatted with shared currency settings, which the first test swaps to a comma-decimal
 * layout and puts back in a finally block so that later tests see the dollar layout again. The
 * date tests cover Unix conversion, turning unset dates into null, putting two dates in order, and
 * reading typed values out of parsed JSON by dotted path. The showtime test pins the current
 * culture to en-US for each case and restores it afterwards.
 */
using System.Globalization;
using LanlaNex;
using LanlaNex.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static LanlaNex.Extensions.CurrencyExtensions;

namespace Tests.Library;

public class FormattingTests
{
    [Fact]
    public void L4_Currency_formats_hundredths_with_the_location_settings()
    {
        // 123456 hundredths is 1234.56, grouped in threes and prefixed with the symbol under the
        // default settings.
        Assert.Equal("$1,234.56", 123456.getFormattedValueFromX100());
        Assert.Equal("1,234.56", 123456.getFormattedValueFromX100(removeCurrencySymbol: true));
        // A negative amount puts the minus sign before the symbol, so -1234 gives -$12.34.
        Assert.Equal("-$12.34", (-1234).getFormattedValueFromX100());
        // A null amount formats as zero instead of throwing or returning empty text.
        Assert.Equal("$0.00", ((int?)null).getFormattedValueFromX100Nullable());
        // The expected text for 12.345 is $12.34, so changing how the third decimal is rounded
        // would break this line.
        Assert.Equal("$12.34", 12.345m.getFormattedValue());
        Assert.Equal("$0.29", 0.29d.getFormattedValue());
        // The number variant has no symbol and drops zero decimals: 123400 gives 1,234, but 1550
        // keeps 15.50.
        Assert.Equal("1,234", 123400.getFormattedNumberFromX100());
        Assert.Equal("15.50", 1550.getFormattedNumberFromX100());

        // Group sizes [3,2] put three digits next to the decimal separator and pairs after that,
        // so 1234567.89 reads 12.34.567,89. Positive pattern 3 puts the symbol after the number,
        // separated by a space.
        var euro = JsonConvert.DeserializeObject<CurrencyInfo>("""{"DecimalSeparator":",","GroupSeparator":".","GroupSizes":[3,2],"PositivePattern":3,"CurrencySymbol":"€"}""");
        try
        {
            // updateCurrencyFormat changes state that every later format call reads, so the
            // finally block must undo it or other tests would inherit the comma layout.
            updateCurrencyFormat(euro!);
            Assert.Equal("12.34.567,89 €", 123456789.getFormattedValueFromX100());
            Assert.Equal("12.34.567,89", 123456789.getFormattedValueFromX100(removeCurrencySymbol: true));
        }
        finally
        {
            // Puts back the dollar layout that the assertions at the top of this method expect.
            updateCurrencyFormat(new CurrencyInfo(2, ".", ",", new List<int> { 3 }, 0, 0, "$", "-"));
        }
    }

    [Fact]
    public void L5_DateTimeUtil_converts_and_reads_values()
    {
        // The 900 ms are dropped: one day after the epoch gives exactly 86400 seconds.
        Assert.Equal(86400, new DateTime(1970, 1, 2, 0, 0, 0, 900).ToUnix());
        // DateTime.MinValue is treated as unset and becomes null, the same as null itself, while
        // any other date passes through unchanged.
        Assert.Null(((DateTime?)DateTime.MinValue).DefaultToNull());
        Assert.Null(((DateTime?)null).DefaultToNull());
        Assert.Equal(new DateTime(2024, 1, 1), ((DateTime?)new DateTime(2024, 1, 1)).DefaultToNull());

        var first = new DateTime(2024, 5, 2);
        var last = new DateTime(2024, 5, 1);
        // Both dates are passed by ref and swapped when the first is later, here 2 May against 1
        // May.
        DateTimeUtil.SwapSoFirstDateIsBeforeLast(ref first, ref last);
        Assert.Equal((new DateTime(2024, 5, 1), new DateTime(2024, 5, 2)), (first, last));

        var obj = JObject.Parse("""{"a":{"n":5,"s":"x"}}""");
        // Dots step into nested objects, so a.n reaches 5.
        Assert.Equal(5, obj.ValueFromObject<int>("a.n"));
        // A missing key returns 0 even when a message is given; the message only matters for a
        // value that fails to convert, as the next two lines show.
        Assert.Equal(0, obj.ValueFromObject<int>("a.missing", "never thrown"));
        Assert.Equal(0, obj.ValueFromObject<int>("a.s"));
        Assert.Equal("bad n", Assert.Throws<Exception>(() => obj.ValueFromObject<int>("a.s", "bad n")).Message);
        // ValueFromToken with a single-space message returns 0 on a failed conversion, while a
        // non-blank message makes it throw.
        Assert.Equal(0, obj.ValueFromToken<int>("a.s", " "));
        Assert.Throws<Exception>(() => obj.ValueFromToken<int>("a.s", "bad n"));
    }

    /// <summary>
    /// Exact midnight and noon get their own words and no clock time, and midnight is named after
    /// the day before. Other times pick night, morning, afternoon or evening from the hour, as the
    /// 00:01, 04:00, 17:30 and 19:05 cases show.
    /// </summary>
    [Theory]
    [InlineData(2024, 6, 8, 0, 0, "Friday at midnight")]
    [InlineData(2024, 6, 7, 12, 0, "Friday at noon")]
    [InlineData(2024, 6, 7, 19, 5, "Friday evening at 7:05 PM")]
    [InlineData(2024, 6, 7, 17, 30, "Friday afternoon at 5:30 PM")]
    [InlineData(2024, 6, 7, 0, 1, "Friday night at 12:01 AM")]
    [InlineData(2024, 6, 7, 4, 0, "Friday morning at 4:00 AM")]
    public void Showtime_wording_follows_the_hour(int y, int mo, int d, int h, int mi, string expected)
    {
        // The expected text uses US day names and AM/PM, and the culture is shared by the test
        // thread, so it is set here and put back in finally.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        try
        {
            Assert.Equal(expected, DateTimeUtil.GetShowtimeDateTimeString(new DateTime(y, mo, d, h, mi, 0)));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
