/*
 * Runs one gamepad rumble at a time for a fixed number of frames on the pad last used, only when
 * the options enable it. Update, called once per frame, counts down and stops the motors; a
 * running rumble still counts down if vibration is disabled.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace DalriZo
{
    static class Vibration
    {
        /// <summary>
        /// A value of -1 means idle, and 0 or more means a rumble is running.
        /// </summary>
        static int FramesRemaining = -1;

        static PlayerIndex UsedPlayerIndex;

        public static void CreateVibration(float LowFrequencyMotor, float HighFrequencyMotor, int FramesLength)
        {
            if (Globals.Options.VibrationEnabled == true)
            {
                // A new vibration replaces any running one, stopping it on its own pad first,
                // and restarts the countdown.
                if (FramesRemaining >= 0)
                {
                    GamePad.SetVibration(UsedPlayerIndex, 0, 0);
                }

                FramesRemaining = FramesLength;

                // Stored so the stop is sent to the same pad even if Input.LastUsedPlayerIndex
                // changes.
                UsedPlayerIndex = Input.LastUsedPlayerIndex;

                GamePad.SetVibration(UsedPlayerIndex, LowFrequencyMotor, HighFrequencyMotor);
            }
        }
        
        public static void Update()
        {
            // The stop happens on the Update that sees 0, after which the count drops to -1. With
            // FramesLength 15, the motors stop on the 16th Update.
            if (FramesRemaining == 0)
            {
                GamePad.SetVibration(UsedPlayerIndex, 0, 0);
            }

            if (FramesRemaining >= 0)
            {
                FramesRemaining--;
            }
        }

        public static void CreateKillVibration()
        {
            CreateVibration(1.0f, 0.5f, 60);
        }

        public static void CreateDamageVibration()
        {
            CreateVibration(1.0f, 0, 15);
        }
    }
}
