/*
 * Tracks whether the selection cursor points at a foundation (0–3) or a pile (0–12) and moves it
 * between them. Piles form two rows, 0–6 and 7–12, with the foundations reached past either end of
 * a row. Every jump goes through GoToFoundation or GoToPile, which restart the pulse animation and
 * recompute ValidMovement through Gameplay.CheckMovement. Sideways and vertical moves skip empty
 * piles, and LastDrawY picks which foundation the cursor lands on when it leaves a row sideways.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;

namespace DalriZo
{
    static class Cursor
    {
        public static ECardLocation Location;
        public static int LocationIndex;
        /// <summary>
        /// Advanced by π/20 per UpdateAnimation, so one full cycle takes 40 calls before it wraps
        /// back into the 0 to 2π range.
        /// </summary>
        public static double AnimationAngle = 0;
        public static int LastDrawY;

        static bool PValidMovement;
        /// <summary>
        /// Always reads false while no cards are selected, whatever value was last stored.
        /// </summary>
        public static bool ValidMovement
        {
            get
            {
                if (Gameplay.SelectedCards.Count == 0)
                {
                    return false;
                }
                else
                {
                    return PValidMovement;
                }
            }
            set
            {
                PValidMovement = value;
            }
        }

        public static void ResetAnimation()
        {
            AnimationAngle = 0;
        }

        public static void UpdateAnimation()
        {
            AnimationAngle += Math.PI / 20;
            // Subtracting 2π instead of resetting to zero keeps any overshoot, so the cycle stays
            // even; a value of exactly 2π is kept and wraps on the next step.
            if (AnimationAngle > Math.PI * 2)
            {
                AnimationAngle -= Math.PI * 2;
            }
        }

        public static void UpdateValidMovement()
        {
            ValidMovement = Gameplay.CheckMovement(false);
        }

        /// <summary>
        /// Indexes outside 0–12 count as empty without touching Piles.
        /// </summary>
        public static bool IsEmptyPile(int pileIndex)
        {
            if (pileIndex < 0 || pileIndex > 12)
            {
                return true;
            }
            else
            {
                return Gameplay.Piles[pileIndex].Count == 0;
            }
        }

        /// <summary>
        /// Performs no range check on the index; ValidMovement is recomputed after every jump, as
        /// it is in GoToPile.
        /// </summary>
        public static void GoToFoundation(int foundationIndex)
        {
            ResetAnimation();

            Location = ECardLocation.Foundation;
            LocationIndex = foundationIndex;
            UpdateValidMovement();
        }

        public static void GoToPile(int pileIndex)
        {
            ResetAnimation();

            Location = ECardLocation.Pile;
            LocationIndex = pileIndex;
            UpdateValidMovement();
        }

        /// <summary>
        /// Foundations step upward and wrap from 0 to 3. For piles, the cursor crosses to the other
        /// row at the same column (index ±7), then searches outward for the nearest pile that has
        /// cards.
        /// </summary>
        public static void MoveUp()
        {
            switch (Location)
            {
                case ECardLocation.Foundation:
                    if (LocationIndex == 0)
                    {
                        GoToFoundation(3);
                    }
                    else
                    {
                        GoToFoundation(LocationIndex - 1);
                    }
                    break;
                case ECardLocation.Pile:
                    int nextPileIndex;
                    
                    if (LocationIndex <= 6)
                    {
                        // The second row has only six piles, so from pile 6 the target 13 is
                        // clamped to 12.
                        nextPileIndex = LocationIndex + 7;

                        if (nextPileIndex > 12)
                        {
                            nextPileIndex = 12;
                        }

                        // Distance 0 checks the target itself, and at each distance the lower
                        // index is tried before the higher. Distances up to 5 reach every pile
                        // from 7 to 12; for example, from target 12, distance 5 reaches 7.
                        for (int distance = 0; distance <= 5; distance++)
                        {
                            if (nextPileIndex - distance >= 7 && nextPileIndex - distance <= 12 && Gameplay.Piles[nextPileIndex - distance].Count > 0)
                            {
                                nextPileIndex -= distance;
                                break;
                            }
                            else if (nextPileIndex + distance >= 7 && nextPileIndex + distance <= 12 && Gameplay.Piles[nextPileIndex + distance].Count > 0)
                            {
                                nextPileIndex += distance;
                                break;
                            }
                        }
                    }
                    else
                    {
                        nextPileIndex = LocationIndex - 7;

                        // Distances up to 6 cover the whole first row; for example, from pile 9
                        // the target is 2, then 1 and 3, then 0 and 4, and so on.
                        for (int distance = 0; distance <= 6; distance++)
                        {
                            if (nextPileIndex - distance >= 0 && nextPileIndex - distance <= 6 && Gameplay.Piles[nextPileIndex - distance].Count > 0)
                            {
                                nextPileIndex -= distance;
                                break;
                            }
                            else if (nextPileIndex + distance >= 0 && nextPileIndex + distance <= 6 && Gameplay.Piles[nextPileIndex + distance].Count > 0)
                            {
                                nextPileIndex += distance;
                                break;
                            }
                        }
                    }

                    // When the other row is entirely empty, nextPileIndex is left at an empty
                    // pile, so the cursor stays where it was.
                    if (Gameplay.Piles[nextPileIndex].Count > 0)
                    {
                        GoToPile(nextPileIndex);
                    }
                    break;
            }
        }

        public static void MoveDown()
        {
            switch (Location)
            {
                case ECardLocation.Foundation:
                    if (LocationIndex == 3)
                    {
                        GoToFoundation(0);
                    }
                    else
                    {
                        GoToFoundation(LocationIndex + 1);
                    }
                    break;
                case ECardLocation.Pile:
                    // With only two rows, moving down reaches the same other row as moving up, so
                    // MoveUp is reused.
                    MoveUp();
                    break;
            }
        }

        public static void MoveLeft()
        {
            switch (Location)
            {
                case ECardLocation.Foundation:
                    // Foundations 0 and 1 prefer the first row and 2 and 3 the second, falling
                    // back to the other row; when both rows are empty the cursor stays on the
                    // foundation.
                    if (LocationIndex == 0 || LocationIndex == 1)
                    {
                        if (!IsPilesFirstRowEmpty())
                        {
                            GoToPile(6);
                        }
                        else if (!IsPilesSecondRowEmpty())
                        {
                            GoToPile(12);
                        }
                    }
                    else
                    {
                        if (!IsPilesSecondRowEmpty())
                        {
                            GoToPile(12);
                        }
                        else if (!IsPilesFirstRowEmpty())
                        {
                            GoToPile(6);
                        }
                    }
                    break;
                case ECardLocation.Pile:
                    if (LocationIndex > 6) //Second Row
                    {
                        // The leftmost pile of either row leads to a foundation chosen by
                        // LastDrawY.
                        if (LocationIndex == 7)
                        {
                            GoToFoundationAccordingToLastDrawY();
                        }
                        else
                        {
                            GoToPile(LocationIndex - 1);
                        }
                    }
                    else //First Row
                    {
                        if (LocationIndex == 0)
                        {
                            GoToFoundationAccordingToLastDrawY();
                        }
                        else
                        {
                            GoToPile(LocationIndex - 1);
                        }
                    }
                    break;
            }

            // If the pile landed on is empty, the move repeats from there to skip it. The
            // recursion ends because a foundation only enters a row that has cards, and leaving a
            // row's end always reaches a foundation; each skipped pile still passes through
            // GoToPile.
            if (Location == ECardLocation.Pile && Gameplay.Piles[LocationIndex].Count == 0)
            {
                MoveLeft();
            }
        }

        public static void MoveRight()
        {
            switch (Location)
            {
                case ECardLocation.Foundation:
                    if (LocationIndex == 0 || LocationIndex == 1)
                    {
                        if (!IsPilesFirstRowEmpty())
                        {
                            GoToPile(0);
                        }
                        else if (!IsPilesSecondRowEmpty())
                        {
                            GoToPile(7);
                        }
                    }
                    else
                    {
                        if (!IsPilesSecondRowEmpty())
                        {
                            GoToPile(7);
                        }
                        else if (!IsPilesFirstRowEmpty())
                        {
                            GoToPile(0);
                        }
                    }
                    break;
                case ECardLocation.Pile:
                    if (LocationIndex > 6) //Second Row
                    {
                        // The rightmost pile of either row leads to a foundation chosen by
                        // LastDrawY.
                        if (LocationIndex == 12)
                        {
                            GoToFoundationAccordingToLastDrawY();
                        }
                        else
                        {
                            GoToPile(LocationIndex + 1);
                        }
                    }
                    else //First Row
                    {
                        if (LocationIndex == 6)
                        {
                            GoToFoundationAccordingToLastDrawY();
                        }
                        else
                        {
                            GoToPile(LocationIndex + 1);
                        }
                    }
                    break;
            }

            // Empty piles are skipped to the right in the same way as in MoveLeft, with the same
            // reasons for stopping.
            if (Location == ECardLocation.Pile && Gameplay.Piles[LocationIndex].Count == 0)
            {
                MoveRight();
            }
        }

        static bool IsPilesFirstRowEmpty()
        {
            for (int i = 0; i <= 6; i++)
            {
                if (Gameplay.Piles[i].Count > 0)
                {
                    return false;
                }
            }

            return true;
        }

        static bool IsPilesSecondRowEmpty()
        {
            for (int i = 7; i <= 12; i++)
            {
                if (Gameplay.Piles[i].Count > 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Splits the gap between each foundation's bottom and the next foundation's top at its
        /// midpoint, and picks the first of foundations 0–2 whose midpoint is at or below
        /// LastDrawY, falling back to 3. For example, with foundation 0's bottom at 200 and
        /// foundation 1's top at 240 the midpoint is 220: a LastDrawY of 215 picks foundation 0,
        /// while 225 moves on to test foundation 1.
        /// </summary>
        static void GoToFoundationAccordingToLastDrawY()
        {
            for (int i = 0; i <= 2; i++)
            {
                if (LastDrawY <= Gameplay.GetFoundationBottom(i) + ((Gameplay.GetFoundationY(i + 1) - Gameplay.GetFoundationBottom(i)) / 2))
                {
                    GoToFoundation(i);
                    return;
                }
            }

            GoToFoundation(3);
        }
    }
}
