// Stand-in for the Umeng analytics plug-in: keeps the session (key, channel, paused) and the level
// events, and with logging on writes each to the log. No network.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static string appKey, channelId;
        public static bool logEnabled, paused;

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Analytics.appKey = appKey;
            Analytics.channelId = channelId;
            paused = false;
            Log("session started: " + appKey + ", " + channelId);
        }

        public static void SetLogEnabled(bool value)
        {
            logEnabled = value;
            Log("log enabled");
        }

        public static void onPause()
        {
            paused = true;
            Log("session paused");
        }

        public static void onResume()
        {
            paused = false;
            Log("session resumed");
        }

        internal static void Log(string message)
        {
            if (logEnabled) Debug.Log("Umeng: " + message);
        }
    }

    public static class GA
    {
        public static readonly List<string> levelEvents = new List<string>();

        public static void StartLevel(string level) { Event("start level " + level); }

        public static void FinishLevel(string level) { Event("finish level " + level); }

        static void Event(string e)
        {
            levelEvents.Add(e);
            Analytics.Log(e);
        }
    }
}
