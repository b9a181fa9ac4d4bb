/*
 * Classifies a card number into a brand by its leading digits, then returns a brand name or checks
 * the brand against a string of accepted letters. Both public entry points go through
 * DetectCCType, which compares the number's prefix against the table of exact prefixes and numeric
 * ranges.
 */
using LanlaNex.Extensions;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace LanlaNex.Credit_Cards.Utilities;

public static class DetectCardType
{
	public enum CreditCardType { visa, amex, discover, mastercard, unknown }

	/// <summary>
	/// Looks for the brand's letter anywhere in the lowercased list: "4111 1111" with "VM" gives
	/// visa, 'v' is in "vm", so true; unknown numbers need an 'o'. cardNumber must not be null.
	/// </summary>
	public static bool isAcceptedCreditCardType(string cardNumber, string acceptedCardTypes)
	{
        if (acceptedCardTypes is null)
            return false;

        return acceptedCardTypes.ToLower().Contains(DetectCCType(cardNumber) switch
		{
            CreditCardType.amex => 'a',
            CreditCardType.discover => 'd',
            CreditCardType.mastercard => 'm',
            CreditCardType.visa => 'v',
			CreditCardType.unknown => 'o',
			_ => '-'
		});
	}

	private static string getCreditNameByType(this CreditCardType type, bool shortName)
	{
		switch (type)
		{
			case CreditCardType.amex:
				return shortName ? "Amex" : "American Express";
			case CreditCardType.discover:
				return shortName ? "Disc": "Discover";
			case CreditCardType.mastercard:
				return shortName ? "M/C" : "MasterCard";
			case CreditCardType.visa:
				return "Visa";
			default:
				return shortName ? "??" : "Unknown";
		}
	}

	public static string FindCardTypeByNumber(string cardNumber,bool shortName)
	{
		return DetectCCType(cardNumber).getCreditNameByType(shortName);
	}

	/// <summary>
	/// Each inner list is either one exact prefix or an inclusive [min, max] range; the first
	/// entry's length sets how many leading digits are compared, so both bounds of a range must be
	/// the same length. No prefix fits two brands, so table order does not change the result.
	/// </summary>
	private static readonly Dictionary<CreditCardType, List<List<string>>> cardNumPatterns = new()
	{
		{
			CreditCardType.visa, [
				["4"]
			]
		},              //start with 4
		{
			CreditCardType.amex, [
				["34"],
				["37"]
			]
		},       //start with 34 or 37
		{
			CreditCardType.discover, [
				["6011"],
				["622126","622925"],
				["644","649"],
				["65"]
			]
		}, //starts with +6011
		{
			CreditCardType.mastercard, [
				["51","55"],
				["2221","2229"],
				["223","229"],
				["23","26"],
				["270","271"],
				["2720"]
			]
		},  //start with 51-55, or 2221-2720
    };
	private static CreditCardType DetectCCType(string ccNumStr)
	{
		var type = CreditCardType.unknown;
		if (ccNumStr.Length > 0)
		{
			foreach (var kvp in cardNumPatterns)
				foreach (var list in kvp.Value)
				{
					var tmpString = Regex.Replace(ccNumStr, @"\s+\b|\b\s", string.Empty);

					int maxLength = list[0].Length;
					if (maxLength < tmpString.Length)
						tmpString = tmpString.Substring(0, maxLength);

					// For "2300 ..." mastercard compares 2300 with 2221–2229, then 230 with
					// 223–229, both out of range, then 23 with 23–26, which matches; non-digit
					// text reaching int.Parse throws a FormatException.
					if (list.Count > 1)
					{
						var number = int.Parse(tmpString);
						var min = int.Parse(list[0]);
						var max = int.Parse(list[1]);
						if (number < min || number > max) continue;
						type = kvp.Key;
						break;
					}
					else if (tmpString == list[0])
					{
						type = kvp.Key;
						break;
					}
				}
				
		}
		
		return type;
	}
}
