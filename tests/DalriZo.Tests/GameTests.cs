/*
 * xUnit tests that drive the whole game through the TestGame helper by pressing buttons for a
 * frame, stepping frames and laying out boards. A board string lists one pile's cards from bottom
 * to top, each as a number followed by a suit name; any further strings fill the foundations in
 * order. Game, menu and input state live in static classes, so each test sets up the board or menu
 * it starts from.
 */
using System.Linq;
using DalriZo;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace DalriZo.Tests
{
    public class GameTests
    {
        [Fact]
        public void StartsAtTheMainMenuAndANewGameDealsThirteenPilesWithKingsAtTheBottom()
        {
            // Repeats what CGame.Initialize does, so the test begins at a fresh main menu.
            TestGame.Start();
            Gameplay.Initialize();
            Globals.Menu.LoadMainMenu();
            Assert.Equal(1280, TestGame.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(720, TestGame.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            Assert.Equal(EMenus.MainMenu, Globals.Menu.CurrentMenu);
            // No game exists yet, so there is no Continue and SelectedIndex 0 points at NewGame.
            Assert.Equal(EMainMenuItem.NewGame, Globals.Menu.GetMainMenuItems()[0]);

            TestGame.Press(b => b.MenuSelect = true);
            Assert.Equal(EMenus.NoMenu, Globals.Menu.CurrentMenu);
            Assert.Equal(EGameplayState.PopulatingPiles, Gameplay.GameplayState);

            // The deal runs in the game's own loop, drawn each frame, until the last card lands.
            for (int frame = 0; frame < 600 && Gameplay.GameplayState == EGameplayState.PopulatingPiles; frame++)
            {
                // At most 600 frames, ten seconds at 60 frames per second; the loop ends as soon
                // as the deal does.
                TestGame.Game.RunOneFrame();
            }

            Assert.Equal(EGameplayState.Playing, Gameplay.GameplayState);
            Assert.Empty(Gameplay.Stock);
            Assert.Equal(52, Gameplay.CountCards());
            // Each of the 52 cards appears once, compared by suit and number.
            Assert.Equal(52, Gameplay.Piles.SelectMany(p => p).Select(c => c.Suit.ToString() + c.Number).Distinct().Count());
            foreach (var pile in Gameplay.Piles)
            {
                Assert.Equal(4, pile.Count);
                int kings = pile.Count(c => c.Number == 13);
                // Any kings in a pile must be its bottom cards: with two kings, the first two
                // cards are both 13.
                Assert.All(pile.Take(kings), c => Assert.Equal(13, c.Number));
            }

            TestGame.Game.RunOneFrame();
            Assert.True(Gameplay.TimeFrames > 0);
        }

        [Fact]
        public void TheDealSpeedsUpRoundByRound()
        {
            TestGame.Start();
            Gameplay.StartNewGame();
            int[] roundStarts = new int[4];
            for (int frame = 0, round = 0; Gameplay.GameplayState == EGameplayState.PopulatingPiles; frame++)
            {
                int stock = Gameplay.Stock.Count;
                TestGame.Frame();
                if (Gameplay.Stock.Count < stock)
                {
                    // The stock drops by a whole round of 13 on a single frame: 39, 26, 13, then
                    // 0.
                    Assert.Equal(39 - 13 * round, Gameplay.Stock.Count);
                    roundStarts[round++] = frame;
                }
            }

            // Gaps of 48, 44 and 40 frames: each round starts four frames sooner than the one
            // before.
            Assert.Equal(new[] { 0, 48, 92, 132 }, roundStarts);
        }

        [Fact]
        public void MainMenuPausesContinuesAndFlipsTheOptions()
        {
            TestGame.Start();
            Gameplay.Initialize();
            Globals.Menu.LoadMainMenu();
            // Back does nothing while no game exists.
            TestGame.Press(b => b.MenuBack = true);
            Assert.Equal(EMenus.MainMenu, Globals.Menu.CurrentMenu);

            TestGame.SetBoard(new[] { "13C 5H", "2D 9S" });
            var board = Gameplay.Piles;
            TestGame.Press(b => b.MenuStart = true);
            Assert.Equal(EMenus.MainMenu, Globals.Menu.CurrentMenu);
            // The board set above counts as a game, so Continue now heads the list.
            Assert.Equal(EMainMenuItem.Continue, Globals.Menu.GetMainMenuItems()[0]);

            TestGame.Press(b => b.MenuDown = true);
            TestGame.Press(b => b.MenuDown = true);
            // Two Downs from Continue reach Vibration at index 2; the next Down reaches cursor
            // animation at 3, and Up returns to 2.
            TestGame.Press(b => b.MenuSelect = true);
            Assert.False(Globals.Options.VibrationEnabled);
            TestGame.Press(b => b.MenuDown = true);
            TestGame.Press(b => b.MenuSelect = true);
            Assert.False(Globals.Options.CursorAnimationEnabled);
            TestGame.Press(b => b.MenuUp = true);
            TestGame.Press(b => b.MenuSelect = true);
            Assert.True(Globals.Options.VibrationEnabled);

            TestGame.Press(b => b.MenuBack = true);
            Assert.Equal(EMenus.NoMenu, Globals.Menu.CurrentMenu);
            // Back acts as Continue and leaves the very same pile list untouched.
            Assert.Same(board, Gameplay.Piles);
            Assert.Equal("13C 5H", TestGame.Text(Gameplay.Piles[0]));
        }

        // Moves the top card between piles 0 and 1 and back, as a player would.
        static void MoveBackAndForth(int moves)
        {
            // Even steps move the top card of pile 1 onto pile 0, and odd steps move it back.
            for (int i = 0; i < moves; i++)
            {
                Cursor.GoToPile(i % 2 == 0 ? 1 : 0);
                TestGame.Press(b => b.SelectCard = true);
                Cursor.GoToPile(i % 2 == 0 ? 0 : 1);
                // Enter selects a card and a menu item at once.
                TestGame.Press(b => b.SelectCard = b.MenuSelect = true);
                if (Globals.Menu.CurrentMenu == EMenus.NoMenu)
                {
                    // With no menu open, waits a second so the flying card lands before the next
                    // move.
                    TestGame.Frames(60);
                }
            }
        }

        [Fact]
        public void TheTrialEndsAGameOnceTheThirtyFirstMoveStarts()
        {
            string[] board = { "6H", "6D 5C", "2S 9S" };
            TestGame.SetBoard(board);
            // Thirty moves stay within the trial; the thirty-first opens the trial screen.
            MoveBackAndForth(30);
            Assert.Equal(EMenus.NoMenu, Globals.Menu.CurrentMenu);
            MoveBackAndForth(1);
            Assert.Equal(31, Gameplay.TrialMovements);
            Assert.Equal(EMenus.DemoAdForMovementLimit, Globals.Menu.CurrentMenu);

            TestGame.Press(b => b.MenuSelect = true);
            Assert.Equal(EMenus.MainMenu, Globals.Menu.CurrentMenu);
            TestGame.Press(b => b.MenuBack = true);
            // Back closes the main menu as Continue, and one frame of play brings the trial screen
            // back.
            TestGame.Frame();
            Assert.Equal(EMenus.DemoAdForMovementLimit, Globals.Menu.CurrentMenu);

            TestGame.Press(b => b.MenuSelect = true);
            TestGame.Press(b => b.MenuDown = true);
            // Select leaves the trial screen for the main menu, Down goes from Continue to
            // NewGame, and Select starts a game with the count reset.
            TestGame.Press(b => b.MenuSelect = true);
            Assert.Equal(EMenus.NoMenu, Globals.Menu.CurrentMenu);
            Assert.Equal(0, Gameplay.TrialMovements);

            TestGame.SetBoard(board);
            Guide.SetPaidForTest(true);
            MoveBackAndForth(31);
            Assert.Equal(EMenus.NoMenu, Globals.Menu.CurrentMenu);
            // With the trial off all 31 moves run, and an odd count ends with 5C on pile 0.
            Assert.Equal("6H 5C", TestGame.Text(Gameplay.Piles[0]));
        }

        [Fact]
        public void AFinishedBoardCompletesOneCardEveryThirtyFramesAndCongratulates()
        {
            string clubs = "1C 2C 3C 4C 5C 6C 7C 8C 9C 10C 11C 12C";
            TestGame.SetBoard(new[] { "13C", "2D 9S" }, clubs);
            TestGame.Frames(2);
            // A card left that cannot finish keeps the game in play.
            Assert.Equal(EGameplayState.Playing, Gameplay.GameplayState);

            TestGame.SetBoard(new[] { "13C", "13D", "13H 12H", "13S" },
                clubs, clubs.Replace('C', 'D'), "1H 2H 3H 4H 5H 6H 7H 8H 9H 10H 11H", clubs.Replace('C', 'S'));
            int previousStart = -1;
            for (int frame = 0; frame < 400 && Globals.Menu.CurrentMenu == EMenus.NoMenu; frame++)
            {
                int cards = Gameplay.Piles.Sum(p => p.Count);
                TestGame.Frame();
                Assert.Equal(EGameplayState.Completing, Gameplay.GameplayState);
                if (Gameplay.Piles.Sum(p => p.Count) < cards)
                {
                    // Each card after the first leaves exactly 30 frames after the one before.
                    Assert.True(previousStart < 0 || frame - previousStart == 30);
                    previousStart = frame;
                }
            }

            Assert.Equal(EMenus.Congratulations, Globals.Menu.CurrentMenu);
            Assert.All(Gameplay.Foundations, f => Assert.Equal(13, f.Last().Number));
            // The twelfth card of the third foundation is the 12H that started on a pile.
            Assert.Equal("12H", TestGame.Text(Gameplay.Foundations[2].Skip(11).Take(1).ToList()));
        }

        [Fact]
        public void KeyboardPlayNeverPausesByItself()
        {
            TestGame.SetBoard(new[] { "13C 5H", "2D 9S" });
            Input.Update();
            Input.Update();
            // True whenever the last input did not come from a pad.
            Assert.True(Input.LastUsedPlayerIndexIsConnected);
            Gameplay.Update();
            // A frame of play with keyboard input opens no menu.
            Assert.Equal(EMenus.NoMenu, Globals.Menu.CurrentMenu);
        }
    }
}
