/*
 * Fixed English strings shown by the menu screens and the scoreboard.
 */
namespace DalriZo
{
    static class Texts
    {
        public const string Scoreboard_Time = "Time";
        public const string Scoreboard_CardsLeft = "Cards left";

        public const string Menu_Continue = "Continue";
        public const string Menu_NewGame = "New game";
        /// <summary>
        /// Labels ending in ": " get On or Off appended by CMenu.
        /// </summary>
        public const string Menu_Vibration = "Vibration: ";
        public const string Menu_CursorAnimation = "Cursor animation: ";
        public const string Menu_On = "On";
        public const string Menu_Off = "Off";
        public const string Menu_Exit = "Exit";

        public const string Congratulations_Title = "Congratulations!";
        /// <summary>
        /// Followed by the formatted play time.
        /// </summary>
        public const string Congratulations_Time = "You finished the game in ";

        public const string DemoAd_Title = "End of the trial game";
        /// <summary>
        /// Only text; the tests expect the trial screen once a thirty-first move starts.
        /// </summary>
        public const string DemoAd_Limit = "The trial allows 30 moves a game.";
        public const string DemoAd_FullGame = "The full game has no limit.";

        public const string Menu_PressSelect = "Press Enter or A";
    }
}
