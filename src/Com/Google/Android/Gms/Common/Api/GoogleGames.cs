/*
 * Keeps the string identifiers for one leaderboard and a set of achievements used with Google Play
 * Games. It also declares a minimal Result and ResultCallback pair in the Android API namespace: a
 * result exposes its Status, and a callback receives a result whose type is constrained to Result.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;

/// <summary>
/// Each entry is a compile-time const, so its value is copied into any code that uses it, and
/// changing one means recompiling those callers.
/// </summary>
public static class GPG_CONSTANTS{
    public const string leaderboard_highscores = "LEADERBOARD_HIGHSCORES_ID";
    public const string achievement_jackpot = "ACHIEVEMENT_JACKPOT_ID";
    public const string achievement_life_insurance = "ACHIEVEMENT_LIFE_INSURANCE_ID";
    public const string achievement_infallible_plan = "ACHIEVEMENT_INFALLIBLE_PLAN_ID";
    public const string achievement_unstoppable = "ACHIEVEMENT_UNSTOPPABLE_ID";
    public const string achievement_demolition = "ACHIEVEMENT_DEMOLITION_ID";
    public const string achievement_ach1 = "ACHIEVEMENT_ACH1_ID";
    public const string achievement_ach2 = "ACHIEVEMENT_ACH2_ID";
    public const string achievement_ach3 = "ACHIEVEMENT_ACH3_ID";
    public const string achievement_ach4 = "ACHIEVEMENT_ACH4_ID";
    public const string achievement_ach5 = "ACHIEVEMENT_ACH5_ID";
    public const string achievement_stratosphere = "ACHIEVEMENT_STRATOSPHERE_ID";
    public const string achievement_life_saver = "ACHIEVEMENT_LIFE_SAVER_ID";
    public const string achievement_around_the_world = "ACHIEVEMENT_AROUND_THE_WORLD_ID";
    public const string achievement_collector = "ACHIEVEMENT_COLLECTOR_ID";
    public const string achievement_geared_up = "ACHIEVEMENT_GEARED_UP_ID";
    public const string achievement_millionaire = "ACHIEVEMENT_MILLIONAIRE_ID";
    public const string achievement_to_the_moon = "ACHIEVEMENT_TO_THE_MOON_ID";
    public const string achievement_hydrophobia = "ACHIEVEMENT_HYDROPHOBIA_ID";
}

namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// A type must implement this before it can be handed to a ResultCallback, so that its Status
    /// can be read.
    /// </summary>
    public interface Result
    {
        Status getStatus();
    }

    /// <summary>
    /// The constraint limits R to Result types, so onResult can call getStatus on whatever argument
    /// it receives.
    /// </summary>
    public interface ResultCallback<R> where R : Result
    {
        void onResult (R result);
    }
}
