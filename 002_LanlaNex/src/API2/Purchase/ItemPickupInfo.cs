/*
 * Holds a pickup method id, a pickup time and the answered questions for one item. EmptyNew gives
 * an instance with both values null and an empty question list.
 */
using System.Collections.Generic;

namespace LanlaNex.API2.Purchase;

public class ItemPickupInfo
{
    public ItemPickupInfo(long? pickupMethodId, long? pickupTime, List<CartPickupQuestion> questions)
    {
        this.pickupMethodId = pickupMethodId;
        this.pickupTime = pickupTime;
        Questions = questions;
    }

    private ItemPickupInfo()
    {
        pickupMethodId = null;
        pickupTime = null;
        Questions = new List<CartPickupQuestion>();
    }

    public long? pickupMethodId { get; }

    public long? pickupTime { get; }

    public List<CartPickupQuestion> Questions { get; }

    public static ItemPickupInfo EmptyNew()
    {
        return new ItemPickupInfo();
    }

    /// <summary>
    /// Questions is left out, so instances that differ only in their answers compare equal.
    /// </summary>
    public override bool Equals(object? obj)
    {
        if (!(obj is ItemPickupInfo temp)) return false;

        return pickupMethodId == temp.pickupMethodId && pickupTime == temp.pickupTime;
    }

    /// <summary>
    /// A null Nullable hashes to 0, so every EmptyNew instance hashes to 0, which fits with them
    /// all being equal.
    /// </summary>
    public override int GetHashCode()
    {
        return pickupMethodId.GetHashCode() + pickupTime.GetHashCode();
    }
}
