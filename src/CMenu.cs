/*
 * Holds which overlay screen is up and runs it. Update acts on a button only on the frame it goes
 * from up to down, comparing Input's current and previous states, and Draw lays out the screen's
 * lines. The main menu's items are rebuilt from the gameplay state whenever they are needed, so
 * Continue appears or vanishes as a game starts or ends. Choosing an item can start a game, close
 * the menu, flip an option or exit; both message screens return to the main menu on Select.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalriZo
{
    /// <summary>
    /// The menu shown over the table: the main menu, the congratulations screen and the demo ad.
    /// While CurrentMenu is NoMenu the game is played.
    /// </summary>
    class CMenu
    {
        public EMenus CurrentMenu = EMenus.NoMenu;
        /// <summary>
        /// An index into whatever GetMainMenuItems returns at that moment; only LoadMainMenu resets
        /// it to 0.
        /// </summary>
        int SelectedIndex;

        public void LoadMainMenu()
        {
            CurrentMenu = EMenus.MainMenu;
            SelectedIndex = 0;
        }

        public void LoadCongratulationsMenu()
        {
            CurrentMenu = EMenus.Congratulations;
        }

        public void LoadDemoAdForMovementLimitMenu()
        {
            CurrentMenu = EMenus.DemoAdForMovementLimit;
        }

        static bool IsGameInProgress()
        {
            // Dealing and completing count as in progress too; only NoGame does not.
            return Gameplay.GameplayState != EGameplayState.NoGame;
        }

        /// <summary>
        /// Continue is offered only while a game exists, so the menu can never close on no game.
        /// </summary>
        public List<EMainMenuItem> GetMainMenuItems()
        {
            // With a game the list has five items and Continue is index 0; without one it has four
            // and NewGame is index 0.
            List<EMainMenuItem> items = new List<EMainMenuItem>();
            if (IsGameInProgress())
            {
                items.Add(EMainMenuItem.Continue);
            }

            items.Add(EMainMenuItem.NewGame);
            items.Add(EMainMenuItem.Vibration);
            items.Add(EMainMenuItem.CursorAnimation);
            items.Add(EMainMenuItem.Exit);
            return items;
        }

        public void Update()
        {
            CPressedState pressed = Input.PressedState;
            CPressedState previous = Input.PreviousPressedState;

            switch (CurrentMenu)
            {
                case EMenus.MainMenu:
                    List<EMainMenuItem> items = GetMainMenuItems();

                    if (pressed.MenuUp && previous.MenuUp == false)
                    {
                        // Adding Count before subtracting keeps the value non-negative, since C#'s
                        // % keeps the sign: with five items, up from 0 gives (0 + 5 - 1) % 5 = 4,
                        // which is Exit.
                        SelectedIndex = (SelectedIndex + items.Count - 1) % items.Count;
                    }

                    if (pressed.MenuDown && previous.MenuDown == false)
                    {
                        // Down from the last item wraps: with five items, (4 + 1) % 5 = 0.
                        SelectedIndex = (SelectedIndex + 1) % items.Count;
                    }

                    // Select is checked before Back, so when both go down in the same frame only
                    // Select acts.
                    if (pressed.MenuSelect && previous.MenuSelect == false)
                    {
                        Sounds.MenuSelect.Play();
                        SelectMainMenuItem(items[SelectedIndex]);
                    }
                    else if (pressed.MenuBack && previous.MenuBack == false && IsGameInProgress())
                    {
                        // Back counts only while a game exists, and then it acts as Continue.
                        Sounds.MenuSelect.Play();
                        SelectMainMenuItem(EMainMenuItem.Continue);
                    }
                    break;

                case EMenus.Congratulations:
                case EMenus.DemoAdForMovementLimit:
                    // Both message screens lead back to the main menu with its cursor on the first
                    // item.
                    if (pressed.MenuSelect && previous.MenuSelect == false)
                    {
                        Sounds.MenuSelect.Play();
                        LoadMainMenu();
                    }
                    break;
            }
        }

        void SelectMainMenuItem(EMainMenuItem item)
        {
            switch (item)
            {
                case EMainMenuItem.Continue:
                    // Only hides the menu; the game on the table is left as it was.
                    CurrentMenu = EMenus.NoMenu;
                    break;
                case EMainMenuItem.NewGame:
                    Gameplay.StartNewGame();
                    CurrentMenu = EMenus.NoMenu;
                    break;
                case EMainMenuItem.Vibration:
                    // The menu stays open, and the next Draw shows the new On or Off.
                    Globals.Options.VibrationEnabled = !Globals.Options.VibrationEnabled;
                    break;
                case EMainMenuItem.CursorAnimation:
                    Globals.Options.CursorAnimationEnabled = !Globals.Options.CursorAnimationEnabled;
                    break;
                case EMainMenuItem.Exit:
                    Globals.GameInstance.Exit();
                    break;
            }
        }

        /// <summary>
        /// Option labels end in a colon and a space, so Vibration with the option on reads
        /// "Vibration: On".
        /// </summary>
        static string GetMainMenuItemText(EMainMenuItem item)
        {
            switch (item)
            {
                case EMainMenuItem.Continue:
                    return Texts.Menu_Continue;
                case EMainMenuItem.NewGame:
                    return Texts.Menu_NewGame;
                case EMainMenuItem.Vibration:
                    return Texts.Menu_Vibration + (Globals.Options.VibrationEnabled ? Texts.Menu_On : Texts.Menu_Off);
                case EMainMenuItem.CursorAnimation:
                    return Texts.Menu_CursorAnimation + (Globals.Options.CursorAnimationEnabled ? Texts.Menu_On : Texts.Menu_Off);
                default:
                    return Texts.Menu_Exit;
            }
        }

        public void Draw(SpriteBatch mySpriteBatch)
        {
            List<string> lines = new List<string>();
            // -1 matches no line, so the message screens draw every line in white.
            int highlightedLine = -1;

            switch (CurrentMenu)
            {
                case EMenus.MainMenu:
                    foreach (EMainMenuItem item in GetMainMenuItems())
                    {
                        lines.Add(GetMainMenuItemText(item));
                    }
                    highlightedLine = SelectedIndex;
                    break;
                case EMenus.Congratulations:
                    lines.Add(Texts.Congratulations_Title);
                    lines.Add(Texts.Congratulations_Time + Gameplay.GetTimeStringFromFrames(Gameplay.TimeFrames));
                    lines.Add(Texts.Menu_PressSelect);
                    break;
                case EMenus.DemoAdForMovementLimit:
                    lines.Add(Texts.DemoAd_Title);
                    lines.Add(Texts.DemoAd_Limit);
                    lines.Add(Texts.DemoAd_FullGame);
                    lines.Add(Texts.Menu_PressSelect);
                    break;
            }

            SpriteFont font = Textures.ScoreboardSpriteFont;
            float lineHeight = font.LineSpacing * 1.5f;
            // Centers the block on a 720-pixel-high screen: four lines of 30 pixels each would
            // start at (720 - 120) / 2 = 300.
            float y = (720 - lines.Count * lineHeight) / 2;

            for (int i = 0; i < lines.Count; i++)
            {
                // Centered across 1280 pixels and cast to whole pixels.
                Vector2 position = new Vector2((int)((1280 - font.MeasureString(lines[i]).X) / 2), (int)(y + i * lineHeight));
                // A black copy 3 pixels right and down, drawn first, shows as a shadow under the
                // text.
                mySpriteBatch.DrawString(font, lines[i], position + new Vector2(3), Color.Black);
                mySpriteBatch.DrawString(font, lines[i], position, (i == highlightedLine ? Color.Yellow : Color.White));
            }
        }
    }
}
