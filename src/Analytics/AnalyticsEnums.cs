/*
 * Enums for analytics: the statuses an event record can end in, how much to log, and a user gender
 * with a None option.
 */
namespace Analytics
{
    public enum EventRecordStatus
    {
        Failed,
        Recorded,
        UniqueCountExceeded,
        ParamsCountExceeded,
        LogCountExceeded,
        LoggingDelayed
    }

    public enum LogLevel
    {
        None,
        CriticalOnly,
        Debug,
        All
    }

    public enum UserGender
    {
        None,
        Male,
        Female
    }
}
