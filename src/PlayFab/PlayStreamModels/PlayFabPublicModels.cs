/*
 * Declares the enumerations that the PlayStream models share, covering login providers, metric
 * units, news and payment kinds, push platforms, regions, event sources and statistic reset
 * intervals. None sets explicit values, so each member's number is its position in the list.
 */
namespace PlayFab.PlayStreamModels
{
    /// <summary>
    /// Unknown comes first, so it is 0 and is the default of any unset field of this type.
    /// </summary>
    public enum LoginIdentityProvider
    {
        Unknown,
        PlayFab,
        Custom,
        GameCenter,
        GooglePlay,
        Steam,
        XBoxLive,
        PSN,
        Kongregate,
        Facebook,
        IOSDevice,
        AndroidDevice,
        Twitch,
    }
    /// <summary>
    /// Bytes_Per_Second keeps its underscore, and Enum.ToString returns that exact name.
    /// </summary>
    public enum MetricUnit
    {
        Value,
        Count,
        Percent,
        Milliseconds,
        Seconds,
        Hours,
        Days,
        Bits,
        Bytes,
        Kilobytes,
        Megabytes,
        Gigabytes,
        Terabytes,
        Bytes_Per_Second,
        MonthlyActiveUsers,
    }
    /// <summary>
    /// None is 0, so it is the default, ahead of the three real states.
    /// </summary>
    public enum NewsStatus
    {
        None,
        Unpublished,
        Published,
        Archived,
    }
    public enum PasswordResetInitiationSource
    {
        Self,
        Admin,
    }
    public enum PaymentType
    {
        Purchase,
        ReceiptValidation,
    }
    public enum PushNotificationPlatform
    {
        ApplePushNotificationService,
        GoogleCloudMessaging,
    }
    public enum Region
    {
        USCentral,
        USEast,
        EUWest,
        Singapore,
        Japan,
        Brazil,
        Australia,
    }
    public enum SourceType
    {
        Admin,
        BackEnd,
        GameClient,
        GameServer,
        Partner,
        Stream,
    }
    public enum StatisticResetIntervalOption
    {
        Never,
        Hour,
        Day,
        Week,
        Month,
    }
}
