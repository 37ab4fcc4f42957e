namespace RALBEDOR.Showcase
{
    public enum DownloadStates
    {
        NotStarted,
        Downloading,
        Parsing,
        Nothing,
        Error,
        Done,
    }
}
