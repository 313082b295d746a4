/// <summary>
/// What the asset exporter stamps into a build.
/// </summary>
public static class AssetsExporter
{
    // The version of the assets packed into the build; this build carries none.
    public static readonly string exportedAssetsVersion = null;
}
