// Stand-in for the Everyplay SDK for Unity (class Everyplay): gameplay recording, plainly.
// Recording is supported; the calls keep the recording state and print what they are told.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Gameplay recording and its sharing.
/// </summary>
public static class Everyplay
{
    private static bool recording;
    private static bool recorded;

    public static bool IsRecordingSupported()
    {
        return true;
    }

    /// <summary>
    /// True from StartRecording to StopRecording, paused or not.
    /// </summary>
    public static bool IsRecording()
    {
        return recording;
    }

    public static void StartRecording()
    {
        recording = true;
        Print("recording started");
    }

    public static void StopRecording()
    {
        if (recording)
        {
            recorded = true;
        }
        recording = false;
        Print("recording stopped");
    }

    public static void PauseRecording()
    {
        Print("recording paused");
    }

    public static void ResumeRecording()
    {
        Print("recording resumed");
    }

    public static void SetMetadata(Dictionary<string, object> data)
    {
        Print("metadata " + string.Join(", ", data.Select(pair => pair.Key + "=" + pair.Value)));
    }

    public static void PlayLastRecording()
    {
        Print(recorded ? "the last recording would play" : "no recording to play");
    }

    private static void Print(string line)
    {
        Debug.Log("[Everyplay] " + line);
    }
}
