/*
 * Carries a location's purchase rules, covering ticket and concession sales, seating warnings,
 * payments, location-limited sales, fees, tips, refunds and currency. They are fixed at
 * construction: apart from telsavelVersion, every property is get-only and set once in the
 * constructor. The constructor also normalises several inputs. All-in pricing forces tax display
 * on, and zero coordinates or radius become null. giftEnabled and loyaltyEnabled are derived from
 * other flags, a null refund setting gets a default, and a non-blank telsavelVersion is passed on
 * to the shared TELSAVELVersionManager.
 */
using System.Text.Json.Serialization;
using static LanlaNex.Extensions.CurrencyExtensions;
using LanlaNex.API2;
using LanlaNex.Version;

namespace LanlaNex.ScheduleData;

public class PurchaseSettings
{
	/// <summary>
	/// This is the only settable property. The constructor assigns it only when the argument is not
	/// null or whitespace, so otherwise it stays null.
	/// </summary>
	[JsonPropertyName("telsavelVersion")]
	public string? telsavelVersion { get; set; }

    [JsonPropertyName("tosTextLong")]
	public string? tosTextLong { get; }

	[JsonPropertyName("tosTextShort")]
	public string? tosTextShort { get; }

	[JsonPropertyName("afterShowtimeSalesMinutes")]
	public int afterShowtimeSalesMinutes { get; }

	[JsonPropertyName("disableSingleSeatWarning")]
	public bool disableSingleSeatWarning { get; }

	[JsonPropertyName("maxOnlineTIcketQuantity")]
	public int maxOnlineTicketQuantity { get; }

	[JsonPropertyName("showConfirmBeforePurchase")]
	public bool showConfirmBeforePurchase { get; }

	/// <summary>
	/// Nullable and stored unchanged, so readers must tell null apart from false, unlike
	/// AllInTicketPricingEnabled, where null becomes false.
	/// </summary>
	[JsonPropertyName("ForceAuditoriumTicketSelection")]
	public bool? ForceAuditoriumTicketSelection { get; }

	/// <summary>
	/// Can end up true even when the constructor argument was false, because all-in pricing forces
	/// it on.
	/// </summary>
	[JsonPropertyName("showTicketTaxes")]
	public bool showTicketTaxes { get; }

	[JsonPropertyName("allInTicketPricingEnabled")]
	public bool AllInTicketPricingEnabled { get; }

	[JsonPropertyName("warnOnCompanion")]
	public bool warnOnCompanion { get; }

	[JsonPropertyName("warnOnWheelChair")]
	public bool warnOnWheelChair { get; }

	[JsonPropertyName("wheelchairDisclaimer")]
	public string? wheelchairDisclaimer { get; }

	[JsonPropertyName("companionDisclaimer")]
	public string? companionDisclaimer { get; }

	[JsonPropertyName("blockCompanionSelling")]
	public bool blockCompanionSelling { get; }

	[JsonPropertyName("blockWheelchairSelling")]
	public bool blockWheelchairSelling { get; }

	[JsonPropertyName("giftCardRedeem")]
	public bool giftCardRedeem { get; }

	[JsonPropertyName("earnTicketPoints")]
	public bool earnTicketPoints { get; }

	[JsonPropertyName("earnConcPoints")]
	public bool earnConcPoints { get; }

	[JsonPropertyName("concTaxEnabled")]
	public bool concTaxEnabled { get; }

	[JsonPropertyName("paypalEnabled")]
	public bool paypalEnabled { get; }

	[JsonPropertyName("disableCreditCards")]
	public bool disableCreditCards { get; }

	[JsonPropertyName("blockConcSalesOutSideLocation")]
	public bool blockConcSalesOutSideLocation { get; }

	[JsonPropertyName("requireAccountTicketSales")]
	public bool requireAccountTicketSales { get; }

	[JsonPropertyName("requireAccountConcSales")]
	public bool requireAccountConcSales { get; }

	/// <summary>
	/// The private backing field lets the constructor store null in place of an input of 0, so this
	/// property never exposes exactly 0.
	/// </summary>
	[JsonPropertyName("locationSalesLongitudeOverride")]
	public double? locationSalesLongitudeOverride
	{
		get
		{
			return _locationSalesLongitudeOverride;
		}
	}
	private double? _locationSalesLongitudeOverride;

	[JsonPropertyName("locationSalesLatitudeOverride")]
	public double? locationSalesLatitudeOverride
	{
		get
		{
			return _locationSalesLatitudeOverride;
		}
	}
	private double? _locationSalesLatitudeOverride;

	[JsonPropertyName("locationSalesRadiusMiles")]
	public double? locationSalesRadiusMiles
	{
		get
		{
			return _locationSalesRadiusMiles;
		}
	}
	private double? _locationSalesRadiusMiles;

	[JsonPropertyName("PrompForConcAfterTicketPurchase")]
	public bool promptForConcAfterTicketPurchase { get; }

	[JsonPropertyName("fees")]
	public Fees? fees { get; }

	[JsonPropertyName("ProcessorInfo")]
	public ProccessorInfo? ProcessorInfo { get; }

	/// <summary>
	/// Public fields rather than get-only properties. The constructor fills them from other flags,
	/// not from their own arguments.
	/// </summary>
	public bool giftEnabled;
	public bool loyaltyEnabled;

	[JsonPropertyName("AskForCustomerPhone")]
	public bool AskForCustomerPhone { get; }

	[JsonPropertyName("AskForCustomerName")]
	public bool AskForCustomerName { get; }

	[JsonPropertyName("tipSettings")]
	public TipInfo tipSettings { get; }

	[JsonPropertyName("textMessageSettings")]
	public TextMessageSettings? textMessageSettings { get; }

	[JsonPropertyName("CurrencyInfo")]
	public CurrencyInfo? CurrencyInfo { get; }

	/// <summary>
	/// Never null after construction, because a null argument is replaced by a new default
	/// RefundSettings.
	/// </summary>
	[JsonPropertyName("refundSettings")]
	public RefundSettings RefundSettings { get; }

	/// <summary>
	/// The parameter order does not follow the property order; disableCreditCards and
	/// telsavelVersion, for example, come near the end. Positional callers must match this list
	/// exactly.
	/// </summary>
	public PurchaseSettings(string? tosTextLong, string? tosTextShort, int afterShowtimeSalesMinutes, bool disableSingleSeatWarning,
		int maxOnlineTicketQuantity, bool showConfirmBeforePurchase, bool showTicketTaxes, bool warnOnCompanion,
		bool warnOnWheelChair, string? wheelchairDisclaimer, string? companionDisclaimer, bool blockCompanionSelling, bool blockWheelchairSelling,
		bool giftCardRedeem, bool earnTicketPoints, bool earnConcPoints, bool concTaxEnabled, bool paypalEnabled,
		bool blockConcSalesOutSideLocation, bool requireAccountTicketSales, bool requireAccountConcSales,
		double? locationSalesLongitudeOverride, double? locationSalesLatitudeOverride, double? locationSalesRadiusMiles, bool promptForConcAfterTicketPurchase,
		Fees? fees, ProccessorInfo? ProcessorInfo, bool AskForCustomerPhone,
		bool AskForCustomerName, CurrencyInfo? CurrencyInfo, RefundSettings refundSettings, bool disableCreditCards, string? telsavelVersion, TipInfo tipSettings, bool? ForceAuditoriumTicketSelection, bool? allInTicketPricingEnabled,
		TextMessageSettings textMessageSettings)
	{
		this.tosTextLong = tosTextLong;
		this.tosTextShort = tosTextShort;
		this.afterShowtimeSalesMinutes = afterShowtimeSalesMinutes;
		this.disableSingleSeatWarning = disableSingleSeatWarning;
		this.maxOnlineTicketQuantity = maxOnlineTicketQuantity;
		this.showConfirmBeforePurchase = showConfirmBeforePurchase;
		this.showTicketTaxes = showTicketTaxes;
		this.warnOnCompanion = warnOnCompanion;
		this.warnOnWheelChair = warnOnWheelChair;
		this.wheelchairDisclaimer = wheelchairDisclaimer;
		this.companionDisclaimer = companionDisclaimer;
		this.blockCompanionSelling = blockCompanionSelling;
		this.blockWheelchairSelling = blockWheelchairSelling;
		this.giftCardRedeem = giftCardRedeem;
		this.earnTicketPoints = earnTicketPoints;
		this.earnConcPoints = earnConcPoints;
		this.concTaxEnabled = concTaxEnabled;
		this.paypalEnabled = paypalEnabled;
		this.blockConcSalesOutSideLocation = blockConcSalesOutSideLocation;
		this.requireAccountTicketSales = requireAccountTicketSales;
		this.requireAccountConcSales = requireAccountConcSales;
		this.tipSettings = tipSettings;
		this.textMessageSettings = textMessageSettings;

		// A null argument counts as false.
		this.AllInTicketPricingEnabled = allInTicketPricingEnabled ?? false;

		// This override has to come after showTicketTaxes is copied from its argument, or that
		// copy would undo it. For example, showTicketTaxes false with allInTicketPricingEnabled
		// true ends up true.
		if (AllInTicketPricingEnabled)
		{
			this.showTicketTaxes = true;
		}

		// An input of exactly 0 is stored as null, the same as a missing value, and null inputs
		// stay null. For example, a radius of 0 gives null and a radius of 5.0 stays 5.0; the
		// latitude and the radius below follow the same rule.
		if (locationSalesLongitudeOverride == 0)
		{
			this._locationSalesLongitudeOverride = null;
		}
		else
		{
			this._locationSalesLongitudeOverride = locationSalesLongitudeOverride;
		}

		if (locationSalesLatitudeOverride == 0)
		{
			this._locationSalesLatitudeOverride = null;
		}
		else
		{
			this._locationSalesLatitudeOverride = locationSalesLatitudeOverride;
		}

		if (locationSalesRadiusMiles == 0)
		{
			this._locationSalesRadiusMiles = null;
		}
		else
		{
			this._locationSalesRadiusMiles = locationSalesRadiusMiles;
		}

		this.promptForConcAfterTicketPurchase = promptForConcAfterTicketPurchase;
		this.fees = fees;
		this.ProcessorInfo = ProcessorInfo;
		// giftEnabled copies giftCardRedeem. loyaltyEnabled is true when either points flag is, so
		// earnConcPoints false with earnTicketPoints true gives true.
		this.giftEnabled = giftCardRedeem;
		this.loyaltyEnabled = earnConcPoints || earnTicketPoints;
		this.AskForCustomerPhone = AskForCustomerPhone;
		this.AskForCustomerName = AskForCustomerName;
		this.CurrencyInfo = CurrencyInfo;
		// tipSettings and textMessageSettings are stored as passed, but refund settings get a
		// fallback here.
		this.RefundSettings = refundSettings ?? new RefundSettings();
		this.disableCreditCards = disableCreditCards;

		// A blank version is skipped entirely: the property stays null and the version manager is
		// not called. A non-blank value updates the shared TELSAVELVersionManager.Instance each
		// time an instance is constructed, so building these settings has an effect outside this
		// object.
		if (!string.IsNullOrWhiteSpace(telsavelVersion))
		{
            this.telsavelVersion = telsavelVersion;
            TELSAVELVersionManager.Instance.UpdateLocationFromVersionString(telsavelVersion);
        }
        this.ForceAuditoriumTicketSelection = ForceAuditoriumTicketSelection;
    }
}
