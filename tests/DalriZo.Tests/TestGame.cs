using System.Collections.Generic;
using DalriZo;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalriZo.Tests
{
    /// <summary>
    /// The game's one window, opened once (under Xvfb) so that its content loads, and the board
    /// set up for a test.
    /// </summary>
    static class TestGame
    {
        public static CGame Game;

        public static void Start()
        {
            if (Game == null)
            {
                Game = new CGame();
                Game.RunOneFrame();
            }

            Guide.SetPaidForTest(false);
            Globals.Options = new COptions();
            Globals.Menu.CurrentMenu = EMenus.NoMenu;
            Input.PressedState = new CPressedState();
            Input.PreviousPressedState = new CPressedState();
        }

        /// <summary>
        /// A game in play with the given piles (bottom card first) and foundations; cards are
        /// written as number and suit, such as "13C 5H".
        /// </summary>
        public static void SetBoard(string[] piles, params string[] foundations)
        {
            Start();
            Gameplay.StartNewGame();
            Gameplay.Stock.Clear();
            for (int i = 0; i <= 12; i++)
            {
                Gameplay.Piles[i].AddRange(Cards(i < piles.Length ? piles[i] : ""));
            }
            for (int i = 0; i < foundations.Length; i++)
            {
                Gameplay.Foundations[i].AddRange(Cards(foundations[i]));
            }
            Gameplay.GameplayState = EGameplayState.Playing;
        }

        public static List<CGameCard> Cards(string text)
        {
            List<CGameCard> cards = new List<CGameCard>();
            foreach (string card in text.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
            {
                ECardSuit suit = System.Enum.Parse<ECardSuit>(card.Substring(card.Length - 1));
                cards.Add(new CGameCard(int.Parse(card.Substring(0, card.Length - 1)), suit, null));
            }
            return cards;
        }

        public static string Text(List<CGameCard> cards)
        {
            List<string> texts = new List<string>();
            foreach (CGameCard card in cards)
            {
                texts.Add(card.Number.ToString() + card.Suit);
            }
            return string.Join(" ", texts);
        }

        /// <summary>
        /// One frame of the game's Update with the given buttons held instead of the keyboard's.
        /// </summary>
        public static void Frame(CPressedState pressed = null)
        {
            Input.PreviousPressedState = Input.PressedState;
            Input.PressedState = pressed ?? new CPressedState();
            Game.UpdateFrame();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// Presses a button for one frame, then releases it for one.
        /// </summary>
        public static void Press(System.Action<CPressedState> button)
        {
            CPressedState pressed = new CPressedState();
            button(pressed);
            Frame(pressed);
            Frame();
        }
    }
}
