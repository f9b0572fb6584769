/*
 * Exposes one static AS_Environment reference, shared process-wide, null until assigned.
 */
using UnityEngine;

public static class AS_SniperKit{

	public static AS_Environment Environment;
}
