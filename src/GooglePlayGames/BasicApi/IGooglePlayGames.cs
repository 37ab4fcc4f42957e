/*
 * Declares the invitation delegate and the leaderboard query enums. Apart from DataSource, each
 * enum starts explicitly at one, so a default zero value matches none of their members.
 */
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate(
        GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, 
        bool shouldAutoAccept);

    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }

    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2
    }

    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }

    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2
    }
}
