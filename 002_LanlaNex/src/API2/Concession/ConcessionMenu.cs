/*
 * The top-level concession menu payload, combining purchase settings, item groups, modifiers and
 * pickup method information. The JSON keys "Settings" and "Modifiers" are capitalized, and the
 * constructor parameters use the same spelling. pickupInfo is read from the "pickupMethods" key,
 * matching the pickupMethods constructor parameter rather than the property name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using LanlaNex;


namespace LanlaNex.API2.Concession;

public class ConcessionMenu
{
	[JsonProperty("type")]
	public string type { get; }

	[JsonProperty("Settings")]
	public ScheduleData.PurchaseSettings settings { get; }

	[JsonProperty("groups")]
	public List<ConcessionGroup> groups { get; }

	[JsonProperty("Modifiers")]
	public List<ConcessionModifier> modifiers { get; }

	[JsonProperty("pickupMethods")]
	public PickupMethodInfo pickupInfo { get; }

	public ConcessionMenu(
			string type,
			ScheduleData.PurchaseSettings Settings,
			List<ConcessionGroup> groups,
			List<ConcessionModifier> Modifiers,
			PickupMethodInfo pickupMethods)
	{
		this.type = type;
		this.settings = Settings;
		this.groups = groups;
		this.modifiers = Modifiers;
		this.pickupInfo = pickupMethods;
	}
}
