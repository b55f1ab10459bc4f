/// <summary>
/// Global static switches for the build, with early access on and the debug button off.
/// </summary>
public class Build {
	public static bool isEarlyAccess = true;
	public static bool showDebugButton = false;
}
