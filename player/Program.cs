using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start, doing what the engine does on a phone: the scenes are registered by name, the first
/// one ("0-SplashScreen") is loaded, and the player loop runs as the typed commands ask (one a
/// line on standard input, see Commands) until `quit` or the end of the input. The stand-ins read
/// their own settings: PLAYER_DATA (saved data), WWW_HOST (web server), FB_USER_ID, FB_USER_NAME,
/// FB_FRIENDS and GAME_SERVICES_ID (who is signed in).
/// </summary>
public static class Program
{
    /// <summary>The scenes by the names the scripts load (tests register them through this too).</summary>
    public static void RegisterScenes()
    {
        SceneManager.RegisterScene("0-SplashScreen", SplashScene.Build);
        SceneManager.RegisterScene("1-Menu", MenuScene.Build);
        SceneManager.RegisterScene("2-Tutorial", TutorialScene.Build);
        SceneManager.RegisterScene("TestModels", TestModelsScene.Build);
    }

    static void Main()
    {
        Console.WriteLine("data: " + Application.persistentDataPath);
        Console.WriteLine("web: " + (Environment.GetEnvironmentVariable("WWW_HOST") ?? "(WWW_HOST unset: the scripts' own hosts)"));
        RegisterScenes();
        SceneManager.LoadScene("0-SplashScreen");
        Engine.Frame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            if (line == "quit")
                break;
            Commands.Run(line);
            Console.Out.Flush();
        }
        Engine.Quit();
        Console.WriteLine("quit");
    }
}
