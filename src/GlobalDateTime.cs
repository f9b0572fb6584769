using System;

/// <summary>
/// Date and time for the timers (energy, diamonds, special missions) and the daily offers. Both
/// come from the device clock: "online" is universal time, as a time server would give it, so
/// waits are not changed by a time zone or daylight saving change; "local" is the device's own
/// time of day, used where the day changes at the player's midnight.
/// </summary>
public static class GlobalDateTime
{
	public static DateTime GetOnlineDateTime()
	{
		return DateTime.UtcNow;
	}

	public static DateTime GetLocalDateTime()
	{
		return DateTime.Now;
	}
}
