/*
 * Tests of the table's rules through the same TestGame helper: cursor movement, selecting runs,
 * moving cards to piles and foundations, undo, the aces view, card spacing, the clock text and
 * vibration. Most tests set a board, place the cursor directly, then press buttons for single
 * frames or step whole frames so cards can fly.
 */
using System.Linq;
using DalriZo;
using Xunit;

namespace DalriZo.Tests
{
    public class GameplayTests
    {
        [Fact]
        public void CursorWalksTheRowsSkipsEmptyPilesAndWrapsOnTheFoundations()
        {
            // Thirteen piles, with cards only in piles 0, 2, 7 and 12.
            TestGame.SetBoard(new[] { "13C 5H", "", "9S", "", "", "", "", "4D", "", "", "", "", "2C 8H" });
            Cursor.GoToPile(0);
            Cursor.AnimationAngle = 1;
            Cursor.MoveRight();
            Assert.Equal(2, Cursor.LocationIndex);
            // Right from pile 0 skips the empty pile 1, and the move resets the animation angle.
            Assert.Equal(0, Cursor.AnimationAngle);

            Cursor.LastDrawY = 500;
            Cursor.MoveRight();
            // With LastDrawY at 500, right from pile 2 reaches foundation 2; left from there goes
            // back to pile 12, the last with cards, and left from foundation 0 goes to pile 2.
            Assert.Equal((ECardLocation.Foundation, 2), (Cursor.Location, Cursor.LocationIndex));
            Cursor.MoveLeft();
            Assert.Equal((ECardLocation.Pile, 12), (Cursor.Location, Cursor.LocationIndex));
            Cursor.GoToFoundation(0);
            Cursor.MoveLeft();
            Assert.Equal((ECardLocation.Pile, 2), (Cursor.Location, Cursor.LocationIndex));

            Cursor.MoveUp();
            Assert.Equal(7, Cursor.LocationIndex);
            Cursor.MoveDown();
            // Up from pile 2 reaches pile 7, and down from 7 reaches pile 0.
            Assert.Equal(0, Cursor.LocationIndex);
            Cursor.LastDrawY = 100;
            Cursor.MoveLeft();
            Assert.Equal((ECardLocation.Foundation, 0), (Cursor.Location, Cursor.LocationIndex));
            Cursor.MoveUp();
            // With LastDrawY at 100, left from pile 0 reaches foundation 0, and up from it wraps
            // to foundation 3.
            Assert.Equal(3, Cursor.LocationIndex);
            Cursor.MoveDown();
            Assert.Equal(0, Cursor.LocationIndex);

            // Held, down repeats on the foundations after 25 frames, then every 10.
            for (int frame = 0; frame < 36; frame++)
            {
                TestGame.Frame(new CPressedState { Down = true });
            }
            // Moves on frame 0, repeats on frame 25 and again on 35, so 36 frames take the cursor
            // from 0 to 1 to 2 to 3.
            Assert.Equal(3, Cursor.LocationIndex);

            // Held, up on the piles moves once only.
            TestGame.Frame();
            // The empty frame before this lets Down go up.
            Cursor.GoToPile(0);
            for (int frame = 0; frame < 30; frame++)
            {
                TestGame.Frame(new CPressedState { Up = true });
            }
            // Thirty held frames move it from 0 to 7 only.
            Assert.Equal(7, Cursor.LocationIndex);

            // The cursor turns red where the selected card may go.
            Cursor.GoToPile(7);
            Gameplay.SelectCards();
            Cursor.GoToPile(2);
            Assert.False(Cursor.ValidMovement);
            Cursor.GoToPile(0);
            // The selected 4D may go onto 5H, one higher, but not onto 9S.
            Assert.True(Cursor.ValidMovement);
        }

        [Fact]
        public void SelectTakesTheTopRunAndTheSameSpotAgainDeselects()
        {
            TestGame.SetBoard(new[] { "13C 7S 6H 5C", "9D", "", "2D 9S" }, "1H");
            Cursor.GoToPile(0);
            TestGame.Press(b => b.SelectCard = true);
            // The 13C stays: the run taken from the top is 7, 6, 5, each one lower than the card
            // beneath it.
            Assert.Equal("7S 6H 5C", TestGame.Text(Gameplay.SelectedCards));
            TestGame.Press(b => b.SelectCard = true);
            Assert.Empty(Gameplay.SelectedCards);

            TestGame.Press(b => b.SelectCard = true);
            Cursor.GoToPile(1);
            TestGame.Press(b => b.SelectCard = true);
            // A second Select on pile 1, whose 9D does not take a 7, leaves the selection in
            // place.
            Assert.Equal("7S 6H 5C", TestGame.Text(Gameplay.SelectedCards));
            TestGame.Press(b => b.DeselectCard = true);
            Assert.Empty(Gameplay.SelectedCards);

            Cursor.GoToPile(2);
            TestGame.Press(b => b.SelectCard = true);
            // An empty pile gives nothing to select.
            Assert.Empty(Gameplay.SelectedCards);
            Cursor.GoToFoundation(0);
            TestGame.Press(b => b.SelectCard = true);
            // A foundation's top card can be selected too.
            Assert.Equal("1H", TestGame.Text(Gameplay.SelectedCards));
        }

        [Fact]
        public void ACardMovesOntoAPileOneHigherOverSixtyFramesAndLocksItsDestination()
        {
            TestGame.SetBoard(new[] { "13C 6H", "13D 5S", "13S 4H", "", "2D 9C" });
            Cursor.GoToPile(1);
            TestGame.Press(b => b.SelectCard = true);
            Cursor.GoToPile(2);
            Assert.False(Gameplay.CheckMovement(false));
            Cursor.GoToPile(3);
            // The 5S fits neither on 4H nor on the empty pile 3.
            Assert.False(Gameplay.CheckMovement(false));

            Cursor.GoToPile(0);
            TestGame.Press(b => b.SelectCard = true);
            // The card leaves its pile at once, before its flight ends.
            Assert.Equal("13D", TestGame.Text(Gameplay.Piles[1]));

            // While the five flies, its destination takes nothing else.
            Cursor.GoToPile(2);
            TestGame.Press(b => b.SelectCard = true);
            Cursor.GoToPile(0);
            TestGame.Press(b => b.SelectCard = true);
            Assert.Equal("13S 4H", TestGame.Text(Gameplay.Piles[2]));

            TestGame.Frames(53);
            Assert.Equal("13C 6H", TestGame.Text(Gameplay.Piles[0]));
            TestGame.Frame();
            // It is still in flight after the 53 frames and lands on the next one.
            Assert.Equal("13C 6H 5S", TestGame.Text(Gameplay.Piles[0]));
        }

        [Fact]
        public void AFoundationTakesAnAceThenTheSameSuitOneHigher()
        {
            TestGame.SetBoard(new[] { "12H 3C", "11H 1D", "10H 3D", "2D 9C" }, "1C 2C");
            Cursor.GoToPile(2);
            Gameplay.SelectCards();
            Cursor.GoToFoundation(0);
            // 3D goes neither onto foundation 0, which holds 1C 2C, nor onto an empty foundation,
            // which takes only an ace.
            Assert.False(Gameplay.CheckMovement(false));
            Cursor.GoToFoundation(1);
            Assert.False(Gameplay.CheckMovement(false));
            TestGame.Press(b => b.DeselectCard = true);

            Cursor.GoToPile(1);
            Gameplay.SelectCards();
            Cursor.GoToFoundation(1);
            // Passing true also starts the move, which the 70 frames below let finish.
            Assert.True(Gameplay.CheckMovement(true));
            Cursor.GoToPile(0);
            Gameplay.SelectCards();
            Cursor.GoToFoundation(0);
            Assert.True(Gameplay.CheckMovement(true));
            TestGame.Frames(70);
            // The 3C joined the two cards already on foundation 0.
            Assert.Equal("1C 2C 3C", TestGame.Text(Gameplay.Foundations[0]));
            Assert.Equal("1D", TestGame.Text(Gameplay.Foundations[1]));
        }

        [Fact]
        public void MoveToFoundationSendsThePileTopToTheFirstFoundationThatTakesIt()
        {
            TestGame.SetBoard(new[] { "13C 1S", "12C 2S", "11C 5D", "10C 1D" }, "1H");
            Cursor.GoToPile(0);
            TestGame.Press(b => b.MoveToFoundation = true);
            Cursor.GoToPile(3);
            TestGame.Press(b => b.MoveToFoundation = true);
            Cursor.GoToPile(2);
            TestGame.Press(b => b.MoveToFoundation = true);
            TestGame.Frames(60);
            Cursor.GoToPile(1);
            TestGame.Press(b => b.MoveToFoundation = true);
            Cursor.GoToFoundation(0);
            TestGame.Press(b => b.MoveToFoundation = true);
            TestGame.Frames(60);

            // 1S passes foundation 0, which holds 1H, and lands on foundation 1; 1D lands on 2; 5D
            // has no foundation; 2S follows 1S; pressing on foundation 0 leaves 1H where it is.
            Assert.Equal(new[] { "1H", "1S 2S", "1D", "" }, Gameplay.Foundations.Select(TestGame.Text));
            Assert.Equal("11C 5D", TestGame.Text(Gameplay.Piles[2]));
        }

        [Fact]
        public void UndoRestoresTheBoardBeforeTheLastMoveOnce()
        {
            TestGame.SetBoard(new[] { "13C 6H", "13D 5S", "2D 9C" });
            TestGame.Press(b => b.Undo = true);
            // Undo before any move changes nothing.
            Assert.Equal("13D 5S", TestGame.Text(Gameplay.Piles[1]));

            Cursor.GoToPile(1);
            TestGame.Press(b => b.SelectCard = true);
            Cursor.GoToPile(0);
            TestGame.Press(b => b.SelectCard = true);
            TestGame.Press(b => b.Undo = true);
            // Undo during the flight is ignored: the pile stays emptied and the card still lands.
            Assert.Equal("13D", TestGame.Text(Gameplay.Piles[1]));
            TestGame.Frames(60);
            Assert.Equal("13C 6H 5S", TestGame.Text(Gameplay.Piles[0]));

            TestGame.Press(b => b.Undo = true);
            Assert.Equal("13C 6H", TestGame.Text(Gameplay.Piles[0]));
            Assert.Equal("13D 5S", TestGame.Text(Gameplay.Piles[1]));
            // After one undo, no further undo is possible.
            Assert.False(Gameplay.IsUndoPossible);
        }

        [Fact]
        public void ShowAcesLastsWhileHeld()
        {
            TestGame.SetBoard(new[] { "13C 1H 6H", "2D 9C" });
            for (int frame = 0; frame < 40; frame++)
            {
                TestGame.Frame(new CPressedState { ShowAces = true });
            }
            // Held for 40 frames, the counter reads 30, not 40.
            Assert.Equal(30, Gameplay.ShowAcesFrames);
            TestGame.Frames(30);
            // Released, it reaches 0 within 30 frames.
            Assert.Equal(0, Gameplay.ShowAcesFrames);
        }

        [Fact]
        public void CardsCloseUpSoTheLongestPileFitsTheScreen()
        {
            TestGame.SetBoard(new[] { "13C 12D 11C 10D 9C 8D 7C 6D 5C 4D 3C 2D 1C 13H 12S", "2D 9C" });
            TestGame.Frame();
            // Fifteen cards in one pile close up to a separation of 14.
            Assert.Equal(14, Gameplay.CardSeparation);
        }

        [Fact]
        public void TimeIsShownAsHoursMinutesAndSeconds()
        {
            TestGame.Start();
            // 3661 seconds of 60 frames plus 59 frames: 3661 s is 1 h 1 min 1 s, and the spare 59
            // frames do not round up.
            Assert.Equal("1:01:01", Gameplay.GetTimeStringFromFrames((3661 * 60) + 59));
        }

        [Fact]
        public void VibrationRunsForItsFramesOnlyWhenTheOptionIsOn()
        {
            TestGame.Start();
            // Reads the private static frame counter by reflection.
            var framesRemaining = typeof(Vibration).GetField("FramesRemaining", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            Globals.Options.VibrationEnabled = false;
            Vibration.CreateDamageVibration();
            // With the option off, the counter stays at -1.
            Assert.Equal(-1, (int)framesRemaining.GetValue(null));

            Globals.Options.VibrationEnabled = true;
            Vibration.CreateDamageVibration();
            Assert.Equal(15, (int)framesRemaining.GetValue(null));
            for (int frame = 0; frame < 16; frame++)
            {
                // Counting down one per Update, 16 updates take 15 to -1.
                Vibration.Update();
            }
            Assert.Equal(-1, (int)framesRemaining.GetValue(null));
        }
    }
}
