/*
 * Configuration for online gift card sales, read with Newtonsoft.Json. It covers virtual and
 * physical card settings, transaction limits, shipping types, purchase settings and the loyalty
 * registration switch. The constructor requires the two card configs, the transaction config and
 * the shipping list, throwing ArgumentNullException if any is null. Settings may be null, and a
 * null registration flag becomes false. lastPullTime records the local time the instance was
 * created.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using LanlaNex.Extensions;
using Newtonsoft.Json.Linq;
using LanlaNex;


using API2 = LanlaNex.API2;
using ScheduleData = LanlaNex.ScheduleData;

namespace LanlaNex.API2.Gift;

public class OnlineGiftConfig
{
	[JsonProperty("settings")]
	public ScheduleData.PurchaseSettings settings { get; }

	[JsonProperty("enableOnlineLoyaltyRegistration")]
	public bool enableOnlineLoyaltyRegistration { get; }

	[JsonProperty("virtual")]
	public CardTypeConfig virtualConfig { get; }

	[JsonProperty("physical")]
	public CardTypeConfig physicalConfig { get; }

	[JsonProperty("transaction")]
	public TransactionConfig transactionConfig { get; }

	[JsonProperty("shippingTypes")]
	public List<ShippingType> shippingTypes { get; }

	/// <summary>
	/// Set from local DateTime.Now rather than UTC, and not a constructor parameter.
	/// </summary>
	public DateTime lastPullTime = DateTime.Now;

	public OnlineGiftConfig(
				CardTypeConfig virtualConfig,
				CardTypeConfig physicalConfig,
				TransactionConfig transactionConfig,
				List<ShippingType> shippingTypes,
				ScheduleData.PurchaseSettings settings,
				bool? enableOnlineLoyaltyRegistration)
	{
		// The checks run in order, so a null physicalConfig throws even when virtualConfig is
		// present, and nothing after it is assigned.
		this.virtualConfig = virtualConfig ?? throw new ArgumentNullException();
		this.physicalConfig = physicalConfig ?? throw new ArgumentNullException();
		this.transactionConfig = transactionConfig  ?? throw new ArgumentNullException();
		this.shippingTypes = shippingTypes  ?? throw new ArgumentNullException();
		this.settings = settings;
		this.enableOnlineLoyaltyRegistration = enableOnlineLoyaltyRegistration ?? false;
	}
}

/// <summary>
/// A shipping option with min/max bounds and a send type; its price is read from the "price" key
/// into pricex100.
/// </summary>
public class ShippingType
{
	[JsonProperty("name")]
	public string name { get; }

	[JsonProperty("min")]
	public int min { get; }

	[JsonProperty("max")]
	public int max { get; }

	[JsonProperty("price")]
	public int pricex100 { get; }

	[JsonProperty("sendType")]
	public string sendType { get; }
	
	public ShippingType(
				string name,
				int min,
				int max,
				int pricex100,
				string sendType)
	{
		this.name = name;
		this.min = min;
		this.max = max;
		this.pricex100 = pricex100;
		this.sendType = sendType;
	}
}
/// <summary>
/// Per-transaction limits. The JSON keys fee, minValue, maxValue and maxQuant fill feeAmountx100,
/// minValuex100, maxValuex100 and maxQuant.
/// </summary>
public class TransactionConfig
{

	[JsonProperty("fee")]
	public int feeAmountx100 { get; }

	[JsonProperty("minValue")]
	public int minValuex100 { get; }

	[JsonProperty("maxValue")]
	public int maxValuex100 { get; }

	[JsonProperty("maxQuant")]
	public int maxQuant { get; }

	public TransactionConfig(
				int feeAmountx100,
				int minValuex100,
				int maxValuex100,
				int maxQuant)
	{
		this.feeAmountx100 = feeAmountx100;
		this.minValuex100 = minValuex100;
		this.maxValuex100 = maxValuex100;
		this.maxQuant = maxQuant;
	}
}

/// <summary>
/// Settings for one card kind: an enabled switch, a fee, a list of custom amounts with its own
/// switch, and bounds read from the keys max and min.
/// </summary>
public class CardTypeConfig
{
	[JsonProperty("enabled")]
	public bool enabled { get; }

	[JsonProperty("customAmountsEnabled")]
	public bool customAmountsEnabled { get; }

	[JsonProperty("fee")]
	public int feeAmountx100 { get; }

	[JsonProperty("customAmounts")]
	public List<int> customAmountsx100 { get; }

	[JsonProperty("max")]
	public int maxx100 { get; }

	[JsonProperty("min")]
	public int minx100 { get; }

	public CardTypeConfig(
				bool enabled, 
				bool customAmountsEnabled,
				int feeAmountx100,
				List<int> customAmountsx100,
				int maxx100,
				int minx100) {
		this.enabled = enabled;
		this.customAmountsEnabled = customAmountsEnabled;
		this.feeAmountx100 = feeAmountx100;
		this.customAmountsx100 = customAmountsx100;
		this.maxx100 = maxx100;
		this.minx100 = minx100;
	}
}
