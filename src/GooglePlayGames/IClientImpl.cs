/*
 * Internal client contracts: IClientImpl builds a platform configuration and a TokenClient,
 * optionally reset. The TokenClient returns the email and access token directly, and delivers the
 * ID token for a server client ID through a callback.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.Multiplayer;
using System;
using UnityEngine;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress,
        Action<bool> callback);
    internal interface TokenClient
    {
        string GetEmail();
        string GetAccessToken();
        void GetIdToken(string serverClientId, Action<string> idTokenCallback);
        void SetRationale(string rationale);
    }
    internal interface IClientImpl
    {
        TokenClient CreateTokenClient(bool reset);
        PlatformConfiguration CreatePlatformConfiguration();
    }
}
