/// <summary>
/// The app's version, shown on the login screen as "v" + version.
/// </summary>
public static class CurrentBundleVersion
{
    public const string version = "1.0";
}
