/*
 * Describes a modifier attached to a concession item by itemId, with min/max selection bounds and
 * a list of sub-options. isSelected is the one mutable field and tracks choice state in memory.
 * Clone rebuilds the sub list by cloning each sub, so edits to a cloned modifier's subs do not
 * reach the original. isSelected is not passed to the constructor, so every clone starts
 * unselected.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace LanlaNex.API2.Concession;

public class ConcessionModifier
{
	[JsonProperty("selectAll")]
	public bool selectAll { get; }

	[JsonProperty("displayText")]
	public string displayText { get; }

	[JsonProperty("hideInRegister")]
	public bool hideInRegister { get; }

	[JsonProperty("itemId")]
	public long itemId { get; }

	[JsonProperty("max")]
	public int max { get; }

	[JsonProperty("min")]
	public int min { get; }

	[JsonProperty("modDatabaseId")]
	public long modDatabaseId { get; }

	[JsonProperty("settings")]
	public int settings { get; }

	[JsonProperty("sortIndec")]
	public int sortIndex { get; }

	[JsonProperty("cooktimeSecs")]
	public int cooktimeSecs { get; }

	[JsonProperty("subs")]
	public List<ConcessionModifer_Sub> subs { get; }

	public bool isSelected = false;

	/// <summary>
	/// True only for bounds of exactly one, e.g. min 1, max 1; min 0, max 1 is not single choice.
	/// </summary>
	public bool isSingleChoice => min == 1 && max == 1;

	/// <summary>
	/// True when min equals max and selectAll is set, e.g. min 2, max 2 with selectAll true. Min 0,
	/// max 0 with selectAll true also qualifies.
	/// </summary>
	public bool isNoChoice => (min == max && selectAll == true);

	public static ConcessionModifier Clone(ConcessionModifier modifier)
	{
		var subList = new List<ConcessionModifer_Sub>();
		// The loop enumerates subs directly, so a modifier whose subs is null throws
		// NullReferenceException here.
		foreach (var sub in modifier.subs)
			subList.Add(ConcessionModifer_Sub.Clone(sub));

		return new(modifier.selectAll,
					modifier.displayText,
					modifier.hideInRegister,
					modifier.itemId,
					modifier.max,
					modifier.min,
					modifier.modDatabaseId,
					modifier.settings,
					modifier.sortIndex,
					modifier.cooktimeSecs,
					subList);
	}

	public ConcessionModifier(
			bool selectAll,
			string displayText,
			bool hideInRegister,
			long itemId,
			int max,
			int min,
			long modDatabaseId,
			int settings,
			int sortIndex,
			int cooktimeSecs,
			List<ConcessionModifer_Sub> subs)
	{
		this.selectAll = selectAll;
		this.displayText = displayText;
		this.hideInRegister = hideInRegister;
		this.itemId = itemId;
		this.max = max;
		this.min = min;
		this.modDatabaseId = modDatabaseId;
		this.settings = settings;
		this.sortIndex = sortIndex;
		this.cooktimeSecs = cooktimeSecs;
		this.subs = subs;
	}
}
