/*
 * Formats integer hundredths, decimals and doubles as currency or plain numbers through one shared
 * en-US CultureInfo. updateCurrencyFormat overwrites chosen currency settings of that culture in
 * place. Every formatter reads the culture at call time, so an update must come before the
 * formatting it should affect. The decimal and double overloads scale to hundredths and pass the
 * result to getFormattedValueFromX100, which also reshapes parenthesized negatives and can drop
 * the symbol.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace LanlaNex.Extensions
{
    public static class CurrencyExtensions
    {
        /// <summary>
        /// Each value is nullable so that a partial settings object can be applied; null means the
        /// culture keeps its current setting. The properties are getter-only, so Newtonsoft fills
        /// them through the constructor, whose parameter names match the JSON keys.
        /// </summary>
        public class CurrencyInfo
        {

            [JsonProperty("DecimalPlaces")]
            public int? decimalPlaces { get; }
            [JsonProperty("DecimalSeparator")]
            public string? decimalSeparator { get; }
            [JsonProperty("GroupSeparator")]
            public string? groupSeparator { get; }
            [JsonProperty("GroupSizes")]
            public List<int>? groupSizes { get; }
            [JsonProperty("NegativePattern")]
            public int? negativePattern { get; }
            [JsonProperty("PositivePattern")]
            public int? positivePattern { get; }
            [JsonProperty("CurrencySymbol")]
            public string? currencySymbol { get; }
            [JsonProperty("NegativeSign")]
            public string? negativeSign { get; }

            public CurrencyInfo(int? DecimalPlaces, string? DecimalSeparator,
                string? GroupSeparator, List<int>? GroupSizes, int? NegativePattern,
                int? PositivePattern, string? CurrencySymbol, string? NegativeSign)
            {
                decimalPlaces = DecimalPlaces;
                decimalSeparator = DecimalSeparator;
                groupSeparator = GroupSeparator;
                groupSizes = GroupSizes;
                negativePattern = NegativePattern;
                positivePattern = PositivePattern;
                currencySymbol = CurrencySymbol;
                negativeSign = NegativeSign;
            }
        }

        /// <summary>
        /// One mutable culture shared by every method here; changes made by updateCurrencyFormat
        /// stay in effect for all later calls in the process.
        /// </summary>
        public static readonly System.Globalization.CultureInfo mainInfo = new System.Globalization.CultureInfo("en-US");

        /// <summary>
        /// A null info does nothing. Settings are assigned one at a time, so if NumberFormat
        /// rejects a value, for example a negative pattern outside 0 to 16, the settings assigned
        /// before it stay changed. Only currency fields and NegativeSign are touched, so N-format
        /// output keeps its own decimal and group separators.
        /// </summary>
        public static void updateCurrencyFormat(CurrencyInfo info)
        {
            if (info != null)
            {
                if (info.decimalPlaces != null)
                {
                    mainInfo.NumberFormat.CurrencyDecimalDigits = info.decimalPlaces.Value;
                }
                if (info.decimalSeparator != null)
                {
                    mainInfo.NumberFormat.CurrencyDecimalSeparator = info.decimalSeparator;
                }
                if (info.groupSeparator != null)
                {
                    mainInfo.NumberFormat.CurrencyGroupSeparator = info.groupSeparator;
                }
                if (info.groupSizes != null)
                {
                    // The list is copied into a new array, so later edits to the list do not reach
                    // the culture.
                    mainInfo.NumberFormat.CurrencyGroupSizes = info.groupSizes.ToArray();
                }
                if (info.negativePattern != null)
                {
                    mainInfo.NumberFormat.CurrencyNegativePattern = info.negativePattern.Value;
                }
                if (info.positivePattern != null)
                {
                    mainInfo.NumberFormat.CurrencyPositivePattern = info.positivePattern.Value;
                }
                if (info.currencySymbol != null)
                {
                    mainInfo.NumberFormat.CurrencySymbol = info.currencySymbol;
                }
                if (info.negativeSign != null)
                {
                    mainInfo.NumberFormat.NegativeSign = info.negativeSign;
                }
            }
        }


        /// <summary>
        /// Formats hundredths as currency. For example, 1999 becomes 19.99 and then "$19.99" under
        /// default en-US settings. If the active negative pattern uses parentheses, they are
        /// stripped and a leading "-" is added, so "($12.34)" becomes "-$12.34". With
        /// removeCurrencySymbol the symbol is left out, so 1999 gives "19.99".
        /// </summary>
        public static string getFormattedValueFromX100(this int amountX100, string? type = null, bool removeCurrencySymbol = false)
        {
            double amount = amountX100 / 100.0;
            string formattedAmount = amount.ToString("C", mainInfo);
            // Catches any pattern that wraps negatives in parentheses, whether it comes from the
            // culture or was set through updateCurrencyFormat; pattern 0 gives "($12.34)".
            if (formattedAmount.Contains("("))
            {
                formattedAmount = formattedAmount.Replace("(", string.Empty).Replace(")", string.Empty);
                if (amount < 0)
                {
                    formattedAmount = "-" + formattedAmount;
                }
            }
            if (removeCurrencySymbol)
            {
                // Every occurrence of the symbol is removed and surrounding spaces are trimmed, so
                // pattern 3 ("n $") gives "19.99" and not "19.99 ".
                formattedAmount = formattedAmount.Replace(mainInfo.NumberFormat.CurrencySymbol, string.Empty).Trim();
            }
            return formattedAmount;
        }

        /// <summary>
        /// A null amount formats as zero, which is "$0.00" under default settings.
        /// </summary>
        public static string getFormattedValueFromX100Nullable(this int? amount, string? type = null, bool removeCurrencySymbol = false)
        {
            if (amount != null)
            {
                return getFormattedValueFromX100(amount.Value, type, removeCurrencySymbol);
            }
            else
            {
                return getFormattedValueFromX100(0, type, removeCurrencySymbol);
            }
        }

        /// <summary>
        /// Scaling and then casting to int drops digits past the hundredths, toward zero: 19.999
        /// gives 1999 and "$19.99", and -1.005 gives -100. Amounts beyond about 21,474,836.47 in
        /// either direction overflow the int cast and throw OverflowException.
        /// </summary>
        public static string getFormattedValue(this decimal amount, string? type = null, bool removeCurrencySymbol = false)
        {
            return ((int)(amount * 100m)).getFormattedValueFromX100(type, removeCurrencySymbol);
        }

        /// <summary>
        /// NaN or infinity throws OverflowException at the conversion to decimal.
        /// </summary>
        public static string getFormattedValue(this double amount, string? type = null, bool removeCurrencySymbol = false)
        {
            // Truncated on the same digits as the decimal overload, so 0.29 gives "$0.29".
            return ((decimal)amount).getFormattedValue(type, removeCurrencySymbol);
        }

        /// <summary>
        /// Only a ".00" ending is trimmed: with N2, 150000 gives "1,500", while 150050 stays
        /// "1,500.50". The check uses a literal ".00", so it depends on NumberDecimalSeparator
        /// being ".", and updateCurrencyFormat does not change that separator.
        /// </summary>
        public static string getFormattedNumberFromX100(this int amountX100, string format = "N2")
        {
            string result = (amountX100 / 100.0).ToString(format, mainInfo);
            if (result.EndsWith(".00", System.StringComparison.CurrentCulture))
                result = result.Substring(0, result.Length - 3);
            return result;
        }
    }
}
