/*
 * Animates a group of cards sliding from where they sit to a foundation or pile over 60 Update
 * calls, then appends them to the destination list in Gameplay's shared Foundations or Piles and
 * has Cursor recompute ValidMovement. The constructor fixes both end points up front: for a move
 * it searches the foundations, then the piles, for the first moving card, and for dealing it
 * starts from a fixed point and targets a given slot. Update does nothing once Finished is set, so
 * the cards are added exactly once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;

namespace DalriZo
{
    class CMovingCards
    {
        /// <summary>
        /// The first card decides the origin and is drawn at CurrentVector; each later card is
        /// drawn one CardSeparation lower, keeping the group stacked while it moves.
        /// </summary>
        public List<CGameCard> CardsBeingMoved;
        Vector2 OriginVector;
        Vector2 DestinationVector;
        Vector2 CurrentVector;
        /// <summary>
        /// Kept as a float so CurrentFrame / 60 is a fractional amount from 0 to 1 rather than
        /// integer division.
        /// </summary>
        float CurrentFrame;
        public ECardLocation OriginLocation;
        public ECardLocation DestinationLocation;
        public int DestinationIndex;
        public bool Finished;

        /// <summary>
        /// A null destinationCardIndexInInitialization marks a move between locations; a value
        /// marks dealing, where it is the card's slot in the destination pile and sets the vertical
        /// offset.
        /// </summary>
        public CMovingCards(List<CGameCard> cardsToMove, ECardLocation destinationLocation, int destinationIndex, int? destinationCardIndexInInitialization)
        {
            DestinationLocation = destinationLocation;
            DestinationIndex = destinationIndex;
            CardsBeingMoved = cardsToMove;

            if (destinationCardIndexInInitialization == null) //It's a movement
            {
                //Discover origin
                bool foundOrigin = false;

                if (foundOrigin == false)
                {
                    for (int i = 0; i <= 3; i++)
                    {
                        // Only the top card of each foundation is compared, by reference. If the
                        // first card is in no foundation or pile, OriginVector stays at its
                        // default (0, 0).
                        if (Gameplay.Foundations[i].Count > 0 && Gameplay.Foundations[i].Last() == cardsToMove.First())
                        {
                            OriginVector.X = Gameplay.GetFoundationX(i);
                            OriginVector.Y = Gameplay.GetFoundationY(i);
                            OriginLocation = ECardLocation.Foundation;
                            foundOrigin = true;
                            break;
                        }
                    }
                }

                if (foundOrigin == false)
                {
                    for (int i = 0; i <= 12; i++)
                    {
                        List<CGameCard> pile = Gameplay.Piles[i];
                        if (pile.Count > 0)
                        {
                            for (int c = 0; c <= pile.Count - 1; c++)
                            {
                                if (pile[c] == cardsToMove.First())
                                {
                                    OriginVector.X = Gameplay.GetPileX(i);
                                    OriginVector.Y = Gameplay.GetCardInPileY(i, c);
                                    OriginLocation = ECardLocation.Pile;
                                    foundOrigin = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                //Discover destination
                switch (destinationLocation)
                {
                    case ECardLocation.Foundation:
                        DestinationVector.X = Gameplay.GetFoundationX(DestinationIndex);
                        DestinationVector.Y = Gameplay.GetFoundationY(DestinationIndex);
                        break;
                    case ECardLocation.Pile:
                        DestinationVector.X = Gameplay.GetPileX(DestinationIndex);

                        List<CGameCard> pile = Gameplay.Piles[DestinationIndex];
                        // An empty pile receives the cards at its base; otherwise they land one
                        // CardSeparation below the current last card, where the first appended
                        // card will sit. The target is computed once here and is not updated if
                        // the pile changes during the animation.
                        if (pile.Count == 0)
                        {
                            DestinationVector.Y = Gameplay.GetPileY(DestinationIndex);
                        }
                        else
                        {
                            DestinationVector.Y = Gameplay.GetCardInPileY(DestinationIndex, pile.Count - 1) + Gameplay.CardSeparation;
                        }
                        break;
                }
            }
            else //It's an initialization
            {
                OriginVector.X = 1086;
                OriginVector.Y = 298;
                DestinationVector.X = Gameplay.GetPileX(DestinationIndex);
                // For example, slot 3 lands three CardSeparation steps below the top of the pile.
                DestinationVector.Y = Gameplay.GetPileY(DestinationIndex) + (Gameplay.CardSeparation * (int)destinationCardIndexInInitialization);
            }

            // Starting at the origin means a Draw before the first Update shows the cards at their
            // source.
            CurrentVector = OriginVector;
        }

        public void Update()
        {
            if (Finished == true) return;

            CurrentFrame++;
            // SmoothStep eases in and out instead of moving at constant speed: at frame 15 the
            // amount is 0.25 and the cards have covered 0.25² × (3 − 2 × 0.25) = 0.15625 of the
            // distance, at frame 30 exactly half.
            CurrentVector = Vector2.SmoothStep(OriginVector, DestinationVector, CurrentFrame / 60);

            // At frame 60 the amount is 1, so the cards sit exactly on the destination when they
            // are handed over.
            if (CurrentFrame >= 60)
            {
                FinishMovement();
            }
        }

        public void Draw(SpriteBatch mySpriteBatch)
        {
            for (int i = 0; i <= CardsBeingMoved.Count - 1; i++)
            {
                // Convert.ToInt32 rounds to the nearest integer (halves to even) instead of
                // truncating the float position.
                Gameplay.DrawCard(mySpriteBatch, CardsBeingMoved[i], Convert.ToInt32(CurrentVector.X), Convert.ToInt32(CurrentVector.Y) + (i * Gameplay.CardSeparation));
            }
        }

        void FinishMovement()
        {
            // The cards are appended in list order after the existing ones; any other
            // DestinationLocation adds nothing, but the movement is still marked finished.
            switch (DestinationLocation)
            {
                case ECardLocation.Pile:
                    Gameplay.Piles[DestinationIndex].AddRange(CardsBeingMoved);
                    break;
                case ECardLocation.Foundation:
                    Gameplay.Foundations[DestinationIndex].AddRange(CardsBeingMoved);
                    break;
            }

            this.Finished = true;
            // Recomputed after the cards are added, so ValidMovement reflects the piles as they
            // now stand.
            Cursor.UpdateValidMovement();
        }
    }
}
