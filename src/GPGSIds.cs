/// <summary>
/// Holds one achievement identifier as a compile-time string constant.
/// </summary>
public static class GPGSIds {
	public const string achievement_logro_1 = "ACHIEVEMENT_ID_PLACEHOLDER";

}
