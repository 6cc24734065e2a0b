/// <summary>
/// Two modes, with DONT_REQUIRE_LISTENER as 0 and therefore the default value.
/// </summary>
public enum MessengerMode {
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER,
}
