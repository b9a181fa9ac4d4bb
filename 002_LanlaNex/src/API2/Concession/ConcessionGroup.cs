/*
 * A named, sorted group of concession items within a menu. The Guid id is generated fresh for each
 * instance and excluded from JSON. It therefore only tells groups apart in memory and is new after
 * every deserialization.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace LanlaNex.API2.Concession;

public class ConcessionGroup
{
	[JsonIgnore]
	public Guid id = Guid.NewGuid();

	[JsonProperty("name")]
	public string name { get; }

	[JsonProperty("desc")]
	public string desc { get; }

	[JsonProperty("sortIndex")]
	public int sortIndex { get; }

	[JsonProperty("items")]
	public List<ConcessionItem> items { get; }
	
	public ConcessionGroup(
				string name,
				string desc,
				int sortIndex,
				List<ConcessionItem> items)
	{
		this.name = name;
		this.desc = desc;
		this.sortIndex = sortIndex;
		this.items = items;
	}
}
