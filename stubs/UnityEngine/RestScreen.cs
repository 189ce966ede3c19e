// Stand-in for UnityEngine.Screen and Resolution: a 1920x1080 full-screen window on a 1920x1080 monitor, whose size and mode the code may change; no window exists.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        /// <summary>
        /// The monitor's: the window's size in full screen, else the 1920x1080 desktop.
        /// </summary>
        public static Resolution currentResolution
        {
            get { return fullScreen ? new Resolution { width = width, height = height } : new Resolution { width = 1920, height = 1080 }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }
}
