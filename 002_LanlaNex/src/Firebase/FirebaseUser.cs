/*
 * Holds a Firebase user record as plain mutable objects: identity and profile fields on
 * FirebaseUser, a list of ProviderData entries, token values in StsTokenManager and enrolled
 * factors in MultiFactor. Each constructor copies its arguments into properties unchanged, with no
 * checks or conversion, and every property has a public setter.
 */
using System.Collections.Generic;

namespace LanlaNex.Firebase
{
    public class FirebaseUser
    {
        /// <summary>
        /// Starts as an empty string, but the constructor overwrites it with whatever uid is
        /// passed, null included.
        /// </summary>
        public string Uid { get; set; } = "";
        public string? DisplayName { get; set; }
        public string? PhotoURL { get; set; }
        public string Email { get; set; }
        public bool EmailVerified { get; set; }
        public string? PhoneNumber { get; set; }
        public bool IsAnonymous { get; set; }
        public string? TenantId { get; set; }
        /// <summary>
        /// The empty-list default lasts only until the constructor runs; passing null for
        /// providerData leaves this property null.
        /// </summary>
        public List<ProviderData> ProviderData { get; set; } = new List<ProviderData>();
        public string ApiKey { get; set; }
        public string AppName { get; set; }
        public string AuthDomain { get; set; }
        public StsTokenManager StsTokenManager { get; set; }
        /// <summary>
        /// Typed as object, so any value, or null, is stored exactly as given.
        /// </summary>
        public object RedirectEventId { get; set; }
        public string LastLoginAt { get; set; }
        public string CreatedAt { get; set; }
        public MultiFactor MultiFactor { get; set; }

        public FirebaseUser(string uid, string displayName, string photoURL, string email,
            bool emailVerified, string phoneNumber, bool isAnonymous, string tenantId,
            List<ProviderData> providerData, string apiKey, string appName, string authDomain,
            StsTokenManager stsTokenManager, object redirectEventId, string lastLoginAt,
            string createdAt, MultiFactor multiFactor)
        {
            Uid = uid;
            DisplayName = displayName;
            PhotoURL = photoURL;
            Email = email;
            EmailVerified = emailVerified;
            PhoneNumber = phoneNumber;
            IsAnonymous = isAnonymous;
            TenantId = tenantId;
            ProviderData = providerData;
            ApiKey = apiKey;
            AppName = appName;
            AuthDomain = authDomain;
            StsTokenManager = stsTokenManager;
            RedirectEventId = redirectEventId;
            LastLoginAt = lastLoginAt;
            CreatedAt = createdAt;
            MultiFactor = multiFactor;
        }
    }

    // ProviderData class
    public class ProviderData
    {
        public string Uid { get; set; }
        /// <summary>
        /// DisplayName, PhotoURL and PhoneNumber are typed as object and hold whatever value is
        /// passed, null included, unlike the string-typed fields on FirebaseUser.
        /// </summary>
        public object DisplayName { get; set; }
        public object PhotoURL { get; set; }
        public string Email { get; set; }
        public object PhoneNumber { get; set; }
        public string ProviderId { get; set; }

        public ProviderData(string uid, object displayName, object photoURL, string email,
            object phoneNumber, string providerId)
        {
            Uid = uid;
            DisplayName = displayName;
            PhotoURL = photoURL;
            Email = email;
            PhoneNumber = phoneNumber;
            ProviderId = providerId;
        }
    }

    // StsTokenManager class
    public class StsTokenManager
    {
        public string ApiKey { get; set; }
        public string RefreshToken { get; set; }
        public string AccessToken { get; set; }
        /// <summary>
        /// Stored as a long exactly as passed; the constructor does no unit conversion or
        /// validation.
        /// </summary>
        public long ExpirationTime { get; set; }

        public StsTokenManager(string apiKey, string refreshToken, string accessToken,
            long expirationTime)
        {
            ApiKey = apiKey;
            RefreshToken = refreshToken;
            AccessToken = accessToken;
            ExpirationTime = expirationTime;
        }
    }

    // MultiFactor class
    public class MultiFactor
    {
        /// <summary>
        /// Starts as an empty list because the only constructor takes no arguments; entries are
        /// untyped objects, and the setter can replace the whole list.
        /// </summary>
        public List<object> EnrolledFactors { get; set; }

        public MultiFactor()
        {
            EnrolledFactors = new List<object>();
        }
    }

}
