namespace RALBEDOR.Translations
{
    /// <summary>
    /// Ids in the translations file of the texts that code sets by name: settings labels from 400,
    /// Facebook texts from 500 beside the invite window's 506 to 513.
    /// </summary>
    public enum RALBEDORTermsMapping
    {
        Languages = 400,
        TouchVisibleActive = 401,
        TouchVisibleInactive = 402,
        VibrateActive = 403,
        VibrateInactive = 404,
        FBConnected = 500,
        FBNotConnected = 501,
    }
}
