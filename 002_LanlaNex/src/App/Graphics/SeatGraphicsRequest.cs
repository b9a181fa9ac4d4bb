/*
 * Holds a fixed "LoadGraphics" request type and two integer id lists, left empty or replaced by
 * the caller's lists.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace LanlaNex.App.Graphics;

public class SeatGraphicsRequest
{
	readonly public string requestType = "LoadGraphics";
	public List<int> assetIds = new List<int>();
	public List<int> backgroundIds = new List<int>();

    public SeatGraphicsRequest(List<int> assetIds, List<int> backgroundIds)
    {
        // Keeps the caller's list references, so a null argument leaves the field null.
        this.assetIds = assetIds;
        this.backgroundIds = backgroundIds;
    }

    public SeatGraphicsRequest()
    {
    }
}
