// Stand-in for the Google Play Games plugin types that src/GooglePlayGames and src/Com only name
// (Invitation, PlatformConfiguration, the Play services Status); nothing uses their members.
namespace GooglePlayGames
{
    /// <summary>
    /// Named only.
    /// </summary>
    public class PlatformConfiguration
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Named only.
    /// </summary>
    public class Invitation
    {
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// Named only.
    /// </summary>
    public class Status
    {
    }
}
