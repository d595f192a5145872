/*
 * Two player options flipped from the main menu; both start on.
 */
namespace DalriZo
{
    class COptions
    {
        public bool VibrationEnabled = true;
        public bool CursorAnimationEnabled = true;
    }
}
