/*
 * Wraps a show's purchase data: type, settings, tickets, seat groups and any error code or
 * message, all set once in the constructor. The constructor also derives seatAssetIDs, the
 * distinct asset IDs of every seat in every group. It also works out allSeatsSameTickets, which
 * stays true only when every group offers the same ticket IDs as the first group.
 */
using System.Linq;
using System.Text.Json.Serialization;

namespace LanlaNex.ScheduleData;

public class ShowInfo
{
	[JsonPropertyName("type")]
	public string type { get; }

    [JsonPropertyName("Settings")]
	public PurchaseSettings settings { get; }

	[JsonPropertyName("Ticket")]
	public List<Ticket> tickets { get; }

	[JsonPropertyName("Group")]
	public List<Group> groups { get; }

	[JsonPropertyName("backgroundAssetId")]
	public long backgroundAssetId { get; }

	[JsonPropertyName("errorCode")]
	public int? errorCode { get; }

	[JsonPropertyName("errorMessage")]
	public string? errorMessage { get; }

	public List<long> seatAssetIDs { get; }

	public bool allSeatsSameTickets = true;

	[Newtonsoft.Json.JsonConstructor]
	public ShowInfo(string type, PurchaseSettings Settings, List<Ticket> Ticket, List<Group> Group, long backgroundAssetId,
		int? errorCode, string? errorMessage)
	{
		this.type = type;
		this.settings = Settings;
		this.tickets = Ticket;
		// A null Group becomes an empty list. The derived values are then an empty ID list, and
		// allSeatsSameTickets stays true.
		this.groups = Group ?? (new List<Group>());
		this.backgroundAssetId = backgroundAssetId;
		this.errorCode = errorCode;
		this.errorMessage = errorMessage;

		seatAssetIDs = this.groups?.SelectMany(a => a.seats).Select(a => a.assetID).Distinct().ToList() ?? new List<long>();

		List<List<int>> allTickets = this.groups?.Select(a => a.tickets).ToList() ?? new List<List<int>>();

		// Groups whose ticket lists have different lengths count as different without comparing
		// entries; counts of 2 and 3 give false.
		if (allTickets.Select(a => a.Count).Distinct().Count() > 1)
		{
			allSeatsSameTickets = false;
			return;
		}

		// Each list is compared with the first one as a set, so [1,2] and [2,1] match.
		foreach (List<int> l in allTickets)
		{
			// Each list and the first must hold each other's entries, so a repeated entry cannot
			// hide a ticket that only one of them offers.
			if (!l.All(allTickets[0].Contains) || !allTickets[0].All(l.Contains))
			{
				allSeatsSameTickets = false;
				return;
			}
		}
	}
}
