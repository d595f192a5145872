namespace DalriZo
{
    static class Globals
    {
        public static CMenu Menu = new CMenu();
        public static COptions Options = new COptions();
        public static CGame GameInstance;
        // Copied each frame from the marketplace's trial state by the game class.
        public static bool IsTrial = true;
    }
}
