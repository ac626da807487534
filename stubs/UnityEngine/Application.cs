// Stand-in for the Unity engine: Application (levels, quit, URLs, save folder), Debug.Log and
// Handheld.Vibrate; what they show goes through Host.Print.
namespace UnityEngine
{
    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static int levelCount { get; internal set; }
        public static string persistentDataPath { get; set; } = "save";

        // The level is loaded at the end of the current frame.
        public static void LoadLevel(int index) => World.PendingLevel = index;

        public static void Quit() => Host.QuitRequested = true;

        public static void OpenURL(string url) => Host.Print("OpenURL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Print(message == null ? "Null" : message.ToString());
    }

    public static class Handheld
    {
        public static void Vibrate() => Host.Print("Vibrate");
    }
}
