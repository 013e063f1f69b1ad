// Stand-in for the Unity engine: Application, the facts about the running app. Data lives in the
// folder named by the setting PLAYER_DATA (default ./PlayerData); PLAYER_LANGUAGE names the
// system language (English by default).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage { English = 10, Spanish = 34 }

    public static class Application
    {
        static string dataFolder;

        public static string persistentDataPath
        {
            get
            {
                if (dataFolder == null)
                    dataFolder = Directory.CreateDirectory(Environment.GetEnvironmentVariable("PLAYER_DATA") ?? "PlayerData").FullName;
                return dataFolder;
            }
        }

        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string version => "1.0.0";
        public static string identifier => "com.company.soccer";
        public static bool isPlaying => true;
        public static int targetFrameRate = -1;

        public static SystemLanguage systemLanguage =>
            Enum.TryParse(Environment.GetEnvironmentVariable("PLAYER_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English;

        public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL: " + url);
        public static void Quit() => Console.WriteLine("Application.Quit");
    }
}
