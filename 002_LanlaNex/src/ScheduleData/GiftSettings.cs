/*
 * Holds three gift-card feature switches. The constructor turns each null argument into false, and
 * the get-only properties never change after construction.
 */
using System.Text.Json.Serialization;

namespace LanlaNex.ScheduleData;

public class GiftSettings
{
    public GiftSettings(bool? PurchaseEnabled, bool? CheckBalanceEnabled, bool? RegistrationEnabled)
    {
        this.purchaseEnabled = PurchaseEnabled ?? false;
        this.checkBalanceEnabled = CheckBalanceEnabled ?? false;
        this.registrationEnabled = RegistrationEnabled ?? false;
    }

    [JsonPropertyName("PurchaseEnabled")]
    public bool purchaseEnabled { get; }

    [JsonPropertyName("CheckBalanceEnabled")]
    public bool checkBalanceEnabled { get; }

    [JsonPropertyName("RegistrationEnabled")]
    public bool registrationEnabled { get; }
}
