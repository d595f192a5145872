using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace DalriZo
{
    /// <summary>
    /// The buttons held in one frame, read from the keyboard and every pad together.
    /// </summary>
    class CPressedState
    {
        public bool Up;
        public bool Down;
        public bool Left;
        public bool Right;
        public bool SelectCard;
        public bool DeselectCard;
        public bool MoveToFoundation;
        public bool Undo;
        public bool ShowAces;
        public bool MenuStart;
        public bool MenuUp;
        public bool MenuDown;
        public bool MenuSelect;
        public bool MenuBack;
    }

    static class Input
    {
        public static CPressedState PressedState = new CPressedState();
        public static CPressedState PreviousPressedState = new CPressedState();
        public static PlayerIndex LastUsedPlayerIndex = PlayerIndex.One;

        static bool LastInputFromGamePad;
        static KeyboardState KeyboardState;
        static GamePadState[] GamePadStates = new GamePadState[4];

        /// <summary>
        /// False only when the last input came from a pad that is now unplugged; keyboard play
        /// never reports a lost pad.
        /// </summary>
        public static bool LastUsedPlayerIndexIsConnected
        {
            get
            {
                return LastInputFromGamePad == false || GamePadStates[(int)LastUsedPlayerIndex].IsConnected;
            }
        }

        public static void Update()
        {
            PreviousPressedState = PressedState;

            KeyboardState = Keyboard.GetState();
            for (int i = 0; i <= 3; i++)
            {
                GamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }

            CPressedState state = new CPressedState();
            state.Up = IsDown(Keys.Up, Buttons.DPadUp, Buttons.LeftThumbstickUp);
            state.Down = IsDown(Keys.Down, Buttons.DPadDown, Buttons.LeftThumbstickDown);
            state.Left = IsDown(Keys.Left, Buttons.DPadLeft, Buttons.LeftThumbstickLeft);
            state.Right = IsDown(Keys.Right, Buttons.DPadRight, Buttons.LeftThumbstickRight);
            state.SelectCard = IsDown(Keys.Enter, Buttons.A);
            state.DeselectCard = IsDown(Keys.Back, Buttons.B);
            state.MoveToFoundation = IsDown(Keys.F, Buttons.X);
            state.Undo = IsDown(Keys.Z, Buttons.LeftShoulder);
            state.ShowAces = IsDown(Keys.A, Buttons.Y);
            state.MenuStart = IsDown(Keys.Escape, Buttons.Start);
            state.MenuUp = state.Up;
            state.MenuDown = state.Down;
            state.MenuSelect = state.SelectCard;
            state.MenuBack = state.DeselectCard;
            PressedState = state;
        }

        /// <summary>
        /// Whether the key or one of the buttons on any pad is held; the pad that holds it becomes
        /// the last used one.
        /// </summary>
        static bool IsDown(Keys key, params Buttons[] buttons)
        {
            bool isDown = KeyboardState.IsKeyDown(key);
            if (isDown)
            {
                LastInputFromGamePad = false;
            }

            for (int i = 0; i <= 3; i++)
            {
                foreach (Buttons button in buttons)
                {
                    if (GamePadStates[i].IsButtonDown(button))
                    {
                        isDown = true;
                        LastUsedPlayerIndex = (PlayerIndex)i;
                        LastInputFromGamePad = true;
                    }
                }
            }

            return isDown;
        }

        /// <summary>
        /// Marks every menu button as held in the previous state, so the press that opened a menu
        /// does not also act in it.
        /// </summary>
        public static void SetAllPreviousMenuPressed()
        {
            PreviousPressedState.MenuStart = true;
            PreviousPressedState.MenuUp = true;
            PreviousPressedState.MenuDown = true;
            PreviousPressedState.MenuSelect = true;
            PreviousPressedState.MenuBack = true;
        }
    }
}
