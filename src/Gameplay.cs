/*
 * Runs one card game from dealing to completion: it deals a shuffled stock into 13 piles, lets the
 * player move cards between piles and onto 4 foundations, and draws the board. Update is called
 * each frame and dispatches on GameplayState. PopulatingPiles deals cards as animated
 * CMovingCards, Playing handles cursor input, selection and moves, and Completing sends top cards
 * to foundations automatically until every foundation ends in a king. Every move goes through
 * StartMovement, which takes the cards out of all containers and queues an animation, and IsLocked
 * refuses any destination that still has an unfinished movement. Undo keeps one deep-copied
 * snapshot of piles and foundations, taken before each player move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace DalriZo
{
	static class Gameplay
	{		
		private static Random RandomGenerator = new Random();
		
		const int numberOfCharactersInTime = 7; // format = "0:00:00" -> 7 digits
		
		public static EGameplayState GameplayState;
		/// <summary>
		/// Master deck; each new game shuffles clones of these cards, so the originals are never
		/// dealt.
		/// </summary>
		public static List<CGameCard> OriginalCards;
		
		/// <summary>
		/// Cards picked by the player; only the last entry is ever moved, and it is also the card
		/// drawn highlighted.
		/// </summary>
		public static List<CGameCard> SelectedCards;
		public static List<CGameCard> Stock;
		/// <summary>
		/// Four foundations, indexed 0 to 3 and drawn in one column from top to bottom.
		/// </summary>
		public static List<CGameCard>[] Foundations;
		/// <summary>
		/// Snapshot slots for undo, sized to match Foundations and Piles and refilled in place by
		/// CreateUndo.
		/// </summary>
		public static List<CGameCard>[] UndoFoundations;
		/// <summary>
		/// Thirteen piles: indices 0 to 6 form the top row and 7 to 12 the bottom row (see GetPileX
		/// and GetPileY).
		/// </summary>
		public static List<CGameCard>[] Piles;
		public static List<CGameCard>[] UndoPiles;
		/// <summary>
		/// Animations in flight; while it is non-empty, undo snapshots, undo restores and
		/// separation changes are skipped.
		/// </summary>
		public static List<CMovingCards> ListOfMovingCards;
		
		/// <summary>
		/// Stays at -1 during dealing and is set to the remaining stock size once dealing ends.
		/// </summary>
		public static int CardsInStockAtTheBeginning;
		/// <summary>
		/// Vertical step between stacked cards in a pile; starts at 24 and is shrunk by
		/// UpdateCardSeparation so the longest pile fits on screen.
		/// </summary>
		public static int CardSeparation;
		/// <summary>
		/// Counts Playing updates, not seconds; GetTimeStringFromFrames converts it for display.
		/// </summary>
		public static int TimeFrames;
		/// <summary>
		/// While positive, aces in piles are drawn translucent on top of the other cards; set to 30
		/// while the key is held and counted down in Update.
		/// </summary>
		public static int ShowAcesFrames;
		public static bool IsUndoPossible;
		/// <summary>
		/// Number of dealing rounds done so far; also passed to each dealt card as its target index
		/// in the pile.
		/// </summary>
		public static int PopulatingPilesCardIndex;
		public static int PopulatingPilesCounter;
		public static int PopulatingPilesCounterInterval;
		/// <summary>
		/// Counts only player moves (StartMovement with createUndo), not dealing or automatic
		/// moves.
		/// </summary>
		public static int TrialMovements;
		/// <summary>
		/// Frames to wait before the next automatic foundation move; each StartMovement resets it
		/// to 30.
		/// </summary>
		public static int AutomovingCounter;
		/// <summary>
		/// Key-repeat delay: 25 frames after the first press, then 10 between repeats while the key
		/// is held.
		/// </summary>
		public static int WaitToRepeatCounter;
		
		public static void Initialize()
		{
			GameplayState = EGameplayState.NoGame;
		}

		/// <summary>
		/// Order matters: piles and foundations must exist before InitializeUndo, because it sizes
		/// the undo arrays from them.
		/// </summary>
		public static void StartNewGame()
		{
			CreateRandomCardStock();
			CreateCardPiles();
			CreateCardFoundations();
			
			TrialMovements = 0;
			TimeFrames = 0;
			ShowAcesFrames = 0;
			CardSeparation = 24;
			CardsInStockAtTheBeginning = -1;
			SelectedCards = new List<CGameCard>();
			ListOfMovingCards = new List<CMovingCards>();
			InitializeUndo();
			Cursor.GoToPile(3);
			PopulatingPilesCardIndex = 0;
			PopulatingPilesCounter = 0;
			PopulatingPilesCounterInterval = 50;
			GameplayState = EGameplayState.PopulatingPiles;
			GC.Collect();
			Globals.GameInstance.ResetElapsedTime();
		}
		
		/// <summary>
		/// Shuffles clones of OriginalCards into 13 lists, filling each to OriginalCards.Count / 13
		/// cards before starting the next (4 each with 52 cards). The lists are then flattened into
		/// Stock so that dealing puts one card of each list into each pile.
		/// </summary>
		public static void CreateRandomCardStock()
		{
			List<CGameCard> backupList = new List<CGameCard>();
			foreach (CGameCard card in OriginalCards)
			{
				backupList.Add(card.Clone());	
			}
			
			List<CGameCard>[] stock = new List<CGameCard>[13];
			for (int cardIndex = 0, randomList = 0; cardIndex < OriginalCards.Count; cardIndex++)
			{
				if (stock[randomList] == null)
				{
					stock[randomList] = new List<CGameCard>();
				}
				
				// Drawing a random index and removing it from the backup list picks each card
				// exactly once.
				int randomCardIndex = RandomGenerator.Next(backupList.Count);
				stock[randomList].Add(backupList[randomCardIndex]);
				backupList.RemoveAt(randomCardIndex);
				
				if (stock[randomList].Count >= OriginalCards.Count / 13)
				{
					randomList++;	
				}
			}
			
			// fix kings, since kings always have to land in pile
			foreach (List<CGameCard> list in stock)
			{
				// The inner loop moves the king nearest the end of the list to index 0, and the
				// outer loop repeats this once per card so every king reaches the front. For
				// example, [5, K, 3, K] becomes [K, 5, K, 3] and then [K, K, 5, 3].
				for (int i = 1; i <= list.Count; i++)
				{
					for (int j = list.Count - 1; j > 0; j--)
					{
						if (list[j].Number == 13)
						{
							CGameCard card = list[j];
							list.RemoveAt(j);
							list.Insert(0, card);
							break;
						}
					}
				}
			}
			
			Stock = new List<CGameCard>();
			// Reads the lists back to front and interleaves them, so the last 13 entries of
			// Stock are element 0 of lists 0 to 12. Dealing takes cards from the end, so each
			// list's index 0 (where kings were moved) is dealt first and lands at the bottom of its pile.
			// Relies on every list having as many cards as stock[0].
			for (int i = stock[0].Count - 1; i >= 0; i--)
			{
				foreach (List<CGameCard> list in stock)
				{
					Stock.Add(list[i]);	
				}
			}
		}
		
		public static void CreateCardPiles()
		{
			Piles = new List<CGameCard>[13];
			for (int i = 0; i <= Piles.GetUpperBound(0); i++)
			{
				Piles[i] = new List<CGameCard>();	
			}
		}
		
		private static void CreateCardFoundations()
		{
			Foundations = new List<CGameCard>[4];
			for (int i = 0; i <= Foundations.GetUpperBound(0); i++)
			{
				Foundations[i] = new List<CGameCard>();	
			}
		}
		
		/// <summary>
		/// Piles 7 to 12 reuse the x positions of piles 0 to 5. For example, pile 9 maps to column
		/// 2, so x = 102 + 2 * 132 = 366.
		/// </summary>
		public static int GetPileX(int pileIndex)
		{
			if (pileIndex > 6)
			{
				pileIndex = pileIndex - 7;
			}
			
			return 102 + (pileIndex * 132);
		}
		
		public static int GetPileY(int pileIndex)
		{
			if (pileIndex <= 6)
			{
				return 60;
			}
			
			return 390;
		}
		
		public static int GetFoundationX(int foundationIndex)
		{
			return 1086;
		}
		
		/// <summary>
		/// The 158.66667f step rounds to 159, so foundation 2 sits at y = 60 + 318 = 378.
		/// </summary>
		public static int GetFoundationY(int foundationIndex)
		{
			return 60 + Convert.ToInt32(158.66667f) * foundationIndex;
		}
		
		/// <summary>
		/// 124 is the card height used throughout this class.
		/// </summary>
		public static int GetFoundationBottom(int foundationIndex)
		{
			return GetFoundationY(foundationIndex) + 124;
		}
		
		/// <summary>
		/// Equal to the pile's y plus cardIndex * CardSeparation. For example, pile 8, card 3 at
		/// separation 24 gives 390 + 72 = 462; a negative index returns the pile's own y.
		/// </summary>
		public static int GetCardInPileY(int pileIndex, int cardIndex)
		{
			int y = GetPileY(pileIndex);
			
			for (int i = 0; i <= cardIndex; i++)
			{
				if (i > 0)
				{
					y = y + CardSeparation;	
				}
			}
			
			return y;
		}
		
		/// <summary>
		/// For an empty pile the index is -1, so this returns the pile's top y and the cursor still
		/// has a place to be drawn.
		/// </summary>
		private static int GetLastCardInPileY(int pileIndex)
		{
			return GetCardInPileY(pileIndex, Piles[pileIndex].Count - 1);
		}
		
		/// <summary>
		/// A location counts as locked while any unfinished movement targets it, so two animations
		/// never land on the same spot at once.
		/// </summary>
		private static bool IsLocked(ECardLocation location, int locationIndex)
		{
			foreach (CMovingCards movingCards in ListOfMovingCards)
			{
				if (movingCards.Finished == false)
				{
					if (movingCards.DestinationLocation == location && movingCards.DestinationIndex == locationIndex)
					{
						return true;	
					}
				}
			}
			
			return false;
		}
		
		private static void DrawCursor(SpriteBatch mySpriteBatch)
		{
			if (Globals.Menu.CurrentMenu != EMenus.NoMenu || GameplayState != EGameplayState.Playing)
			{
				return;	
			}
			
			// Off-screen defaults keep the cursor hidden if the location is neither a foundation
			// nor a pile.
			int x = -1000;
			float y = -1000;
			
			switch (Cursor.Location)
			{
				case ECardLocation.Foundation:
					// Centres the cursor horizontally on the 92-pixel-wide card and places it 62
					// pixels down, half of the card height.
					x = GetFoundationX(Cursor.LocationIndex) + (92 - Textures.Cursor.Width) / 2;
					y = GetFoundationY(Cursor.LocationIndex) + 62;
					break;
					
				case ECardLocation.Pile:
					x = GetPileX(Cursor.LocationIndex) + (92 - Textures.Cursor.Width) / 2;
					y = GetLastCardInPileY(Cursor.LocationIndex) + 62;
					break;	
			}
			
			// Stored before the animation offset is added, so LastDrawY is the resting position.
			Cursor.LastDrawY = (int)y;
			
			if (Globals.Options.CursorAnimationEnabled)
			{
				y += (float)(Math.Sin(Cursor.AnimationAngle) * 5.0);
			}
			
			mySpriteBatch.Draw(Textures.Cursor, new Vector2(x, y), (Cursor.ValidMovement ? Color.Red : Color.White));
		}
		
		public static void DrawCard(SpriteBatch mySpriteBatch, CGameCard card, int x, int y)
		{
			DrawCard(mySpriteBatch, card, x, y, false);
		}
		
		public static void DrawCard(SpriteBatch mySpriteBatch, CGameCard card, int x, int y, bool transparent)
		{
			// Only the last selected card is tinted, which marks the card that a move would take.
			Color color = (card == SelectedCards.LastOrDefault() ? new Color(255, 150, 150) : Color.White);
			if (transparent == true)
			{
				color.A = 204;	
			}
			
			mySpriteBatch.Draw(card.Image, new Rectangle(x, y, 92, 124), color);
		}
		
		/// <summary>
		/// Each character is centred in a fixed-width cell, so digits of different widths do not
		/// make the timer shift as it counts.
		/// </summary>
		public static void DrawStringMonospaced(SpriteBatch mySpriteBatch, SpriteFont font, string text, Vector2 position, int characterWidth, Color color)
		{
			for (int i = 0; i <= text.Length - 1; i++)
			{
				float letterWidth = font.MeasureString(text[i].ToString()).X;
				Vector2 letterPosition = new Vector2(position.X + i * characterWidth + Convert.ToInt32((characterWidth - letterWidth) / 2.0f), position.Y);
				mySpriteBatch.DrawString(font, text[i].ToString(), letterPosition, color);
			}
		}
		
		public static string GetTimeStringFromFrames(int timeFrames)
		{
			// TimeSpan.ToString gives "hh:mm:ss", for example "00:01:05", and removing the leading
			// characters keeps the last 7: "0:01:05".
			string timeString = TimeSpan.FromSeconds((double)(timeFrames / Globals.GameInstance.FramesPerSecond)).ToString();
			timeString = timeString.Remove(0, timeString.Length - numberOfCharactersInTime);

			return timeString;
		}
		
		public static string GetTimeStringFromHoursMinutesSeconds(int hours, int minutes, int seconds)
		{
			string timeString = new TimeSpan(hours, minutes, seconds).ToString();
			timeString = timeString.Remove(0, timeString.Length - numberOfCharactersInTime);
			
			return timeString;
		}
		
		private static void DrawScoreboard(SpriteBatch mySpriteBatch)
		{
			// The width of "0" is used as the cell width for the monospaced timer.
			int characterWidth = (int)Textures.ScoreboardSpriteFont.MeasureString("0").X;
			
			int yCorrection = (int)Textures.ScoreboardSpriteFont.MeasureString(Texts.Scoreboard_CardsLeft + Texts.Scoreboard_Time + "0").Y;
			
			string time = GetTimeStringFromFrames(TimeFrames);
			Vector2 timePosition = new Vector2(GetPileX(6), 660 - yCorrection + 10);
			Vector2 captionTimePosition = new Vector2(timePosition.X, timePosition.Y - yCorrection);

			// The shadow is drawn first, offset by 3 pixels, so the white text drawn next sits on
			// top of it.
			Vector2 shadowOffset = new Vector2(3);
			Color shadowColor = Color.Black;
			mySpriteBatch.DrawString(Textures.ScoreboardSpriteFont, Texts.Scoreboard_Time, captionTimePosition + shadowOffset, shadowColor); 
			DrawStringMonospaced(mySpriteBatch, Textures.ScoreboardSpriteFont, time, timePosition + shadowOffset, characterWidth, shadowColor); 
			
			Color color = Color.White;
			mySpriteBatch.DrawString(Textures.ScoreboardSpriteFont, Texts.Scoreboard_Time, captionTimePosition, color); 
			DrawStringMonospaced(mySpriteBatch, Textures.ScoreboardSpriteFont, time, timePosition, characterWidth, color); 
		}
		
		private static void DrawCards(SpriteBatch mySpriteBatch)
		{
			if (Stock.Count > 0)
			{
				// Only the top stock card is shown, placed beside the foundation column.
				DrawCard(mySpriteBatch, Stock.Last(), GetFoundationX(1), 298);
			}
			
			// Foundations are hidden while the piles are being dealt.
			if (GameplayState != EGameplayState.PopulatingPiles)
			{
				for (int i = 0; i <= 3; i++)
				{
					if (Foundations[i].Count > 0)
					{
						DrawCard(mySpriteBatch, Foundations[i][Foundations[i].Count - 1], GetFoundationX(i), GetFoundationY(i));
					}
					else
					{
						mySpriteBatch.Draw(Textures.Foundation, new Rectangle(GetFoundationX(i), GetFoundationY(i), 92, 124), Color.White);
					}
				}	
			}
			
			for (int pileIndex = 0; pileIndex <= 12; pileIndex++)
			{
				// the pile itself
				List<CGameCard> pile = Piles[pileIndex];
				int y = GetPileY(pileIndex);
				int x = GetPileX(pileIndex);
				
				for (int cardIndex = 0; cardIndex < pile.Count; cardIndex++)
				{
					if (cardIndex > 0)
					{
						y = y + CardSeparation;	
					}
					
					// While aces are being shown, aces are skipped in this pass and drawn by the
					// second loop, so they are not covered by later cards.
					if (ShowAcesFrames <= 0 || pile[cardIndex].Number != 1)
					{
						DrawCard(mySpriteBatch, pile[cardIndex], x, y);
					}
				}
				
				// for the cards that have been shown by player, put them in a second loop so that they are always drawn on top
				if (ShowAcesFrames > 0)
				{
					y = GetPileY(pileIndex);
					
					for (int cardIndex = 0; cardIndex < pile.Count; cardIndex++)
					{
						if (cardIndex > 0)
						{
							y = y + CardSeparation;	
						}
						
						if (pile[cardIndex].Number == 1)
						{
							DrawCard(mySpriteBatch, pile[cardIndex], x, y, true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Draw order sets layering: scoreboard, then resting cards, then cards in flight, then the
		/// cursor on top.
		/// </summary>
		public static void Draw(SpriteBatch mySpriteBatch)
		{
			if (GameplayState == EGameplayState.NoGame)
			{
				return;
			}
			
			if (GameplayState != EGameplayState.PopulatingPiles)
			{
				DrawScoreboard(mySpriteBatch);
			}
			
			DrawCards(mySpriteBatch);
			
			foreach (CMovingCards movingCards in ListOfMovingCards)
			{
				movingCards.Draw(mySpriteBatch);	
			}
			
			DrawCursor(mySpriteBatch);
		}
		
		/// <summary>
		/// True when every card from cardIndex to the top is face up, alternates colour with the
		/// card above it and is exactly one higher than it. For example, 9, 8, 7 in alternating
		/// colours is movable from index 0. The top card itself is always movable, because the loop
		/// does not run for it.
		/// </summary>
		public static bool IsMovableCard(int pileIndex, int cardIndex)
		{
			List<CGameCard> pile = Piles[pileIndex];
			
			for (int i = cardIndex; i <= pile.Count - 2; i++)
			{
				if (pile[i].IsDownturned)
				{
					return false;	
				}
				
				if (pile[i].Color == pile[i + 1].Color)
				{
					return false;	
				}
				
				if (pile[i].Number != pile[i + 1].Number + 1)
				{
					return false;	
				}
			}
			
			return true;
		}
		
		public static void SelectCards()
		{
			List<CGameCard> cards = new List<CGameCard>();
			
			switch (Cursor.Location)
			{
				case ECardLocation.Foundation:
					if (Foundations[Cursor.LocationIndex].Count > 0)
					{
						cards.Add(Foundations[Cursor.LocationIndex].Last());	
					}
					
					break;
					
				case ECardLocation.Pile:
					List<CGameCard> pile = Piles[Cursor.LocationIndex];
					if (pile.Count > 0)
					{
						// Scanning from index 0 finds the deepest movable card, so the longest
						// movable run is selected.
						for (int i = 0; i <= pile.Count - 1; i++)
						{
							if (IsMovableCard(Cursor.LocationIndex, i))
							{
								cards.AddRange(pile.Skip(i));
								break;
							}
						}
					}
					
					break;	
			}
			
			// check for cards
			if (cards.Count == 0)
			{
				Sounds.PlayInvalidAction();
				return;
			}
			
			// nothing is selected
			if (SelectedCards.Count == 0)
			{
				SelectedCards = cards;
				Sounds.PlaySelectCard();
				return;
			}
			
			// a card from the location is already selected
			if (SelectedCards.Last() == cards.Last())
			{
				SelectedCards.Clear();
				Sounds.PlayDeselectCard();
				return;
			}
			
			// trying to choose a card from another spot when another card has already been chosen
			Sounds.PlayInvalidAction();
		}
		
		/// <summary>
		/// With perform false this only tests the move, which UpdatePlaying uses before committing
		/// with perform true. Only the last selected card moves. On a pile it needs to be one lower
		/// than the pile's top card, with no colour check and no move onto an empty pile. On a
		/// foundation it must be an ace on an empty foundation, or the next number of the same
		/// suit.
		/// </summary>
		public static bool CheckMovement(bool perform)
		{
			if (IsLocked(Cursor.Location, Cursor.LocationIndex))
			{
				return (false);
			}
			
			if (SelectedCards.Count == 0)
			{
				return (false);	
			}
			
			// check for valid move
			List<CGameCard> cardsToMove = new List<CGameCard>();
			
			switch (Cursor.Location)
			{
				case ECardLocation.Foundation:
				
					if (Foundations[Cursor.LocationIndex].Count == 0)
					{
						if (SelectedCards.Last().Number == 1)
						{
							cardsToMove.Add(SelectedCards.Last());	
						}
					}
					else
					{
						CGameCard lastCardInFoundation = Foundations[Cursor.LocationIndex].Last();
						if (SelectedCards.Last().Number == lastCardInFoundation.Number + 1 && SelectedCards.Last().Suit == lastCardInFoundation.Suit)
						{
							cardsToMove.Add(SelectedCards.Last());
						}
					}
					
					break;
					
				case ECardLocation.Pile:
					if (Piles[Cursor.LocationIndex].Count != 0)
					{
						CGameCard lastCardInPile = Piles[Cursor.LocationIndex].Last();
						if (SelectedCards.Last().Number == lastCardInPile.Number - 1)
						{
							cardsToMove.Add(SelectedCards.Last());	
						}
					}
					
					break;
			}
						
			if (cardsToMove.Count == 0)
			{
				return (false);
			}
			
			// go ahead with the move
			if (perform)
			{
				StartMovement(cardsToMove, Cursor.Location, Cursor.LocationIndex);
			}
			
			return (true);
		}
		
		/// <summary>
		/// Sends the top card of the pile under the cursor to the first foundation, in index order,
		/// that accepts it and is not locked; from a foundation it only plays the invalid sound.
		/// </summary>
		public static void MoveToFoundation()
		{
			CGameCard cardToMove = null;
			
			switch (Cursor.Location)
			{
				case ECardLocation.Pile:
					cardToMove = Piles[Cursor.LocationIndex].LastOrDefault();
					break;
			}
			
			if (cardToMove != null)
			{
				for (int foundationIndex = 0; foundationIndex <= 3; foundationIndex++)
				{
					List<CGameCard> foundation = Foundations[foundationIndex];
					
					if ((foundation.Count == 0 && cardToMove.Number == 1) ||
						(foundation.Count > 0 && cardToMove.Number == foundation.Last().Number + 1 && cardToMove.Suit == foundation.Last().Suit))
					{
						if (IsLocked(ECardLocation.Foundation, foundationIndex) == false)
						{
							List<CGameCard> cardsToMove = new List<CGameCard>();
							cardsToMove.Add(cardToMove);
							StartMovement(cardsToMove, ECardLocation.Foundation, foundationIndex);
							return;
						}
					}
				}
			}
			
			Sounds.PlayInvalidAction();
		}
		
		public static void StartMovement(List<CGameCard> cardsToMove, ECardLocation destinationLocation, int destinationIndex)
		{
			StartMovement(cardsToMove, destinationLocation, destinationIndex, null, true);
		}
		
		/// <summary>
		/// destinationCardIndexInInitialization carries the dealing round to CMovingCards, and
		/// createUndo is false for dealing and automatic moves, so those are neither undoable nor
		/// counted as trial moves.
		/// </summary>
		public static void StartMovement(List<CGameCard> cardsToMove, ECardLocation destinationLocation, int destinationIndex, int? destinationCardIndexInInitialization, bool createUndo)
		{
			AutomovingCounter = 30;
			
			if (createUndo)
			{
				// The snapshot must be taken before RemoveCards, while the cards are still in
				// their source pile.
				CreateUndo();
				TrialMovements++;
			}
			
			// The cards are removed from every container right after the movement is queued, so
			// while they fly they belong to no pile, foundation or the stock.
			CMovingCards movingCards = new CMovingCards(cardsToMove, destinationLocation, destinationIndex, destinationCardIndexInInitialization);
			ListOfMovingCards.Add(movingCards);
			
			RemoveCards(cardsToMove);
			SelectedCards.Clear();
			
			if (GameplayState != EGameplayState.PopulatingPiles)
			{
				Sounds.PlayMoveCard();	
			}
		}
		
		public static void InitializeUndo()
		{
			UndoFoundations = new List<CGameCard>[Foundations.Length];
			for (int i = 0; i <= UndoFoundations.GetUpperBound(0); i++)
			{
				UndoFoundations[i] = new List<CGameCard>();	
			}
			
			UndoPiles = new List<CGameCard>[Piles.Length];
			for (int i = 0; i <= UndoPiles.GetUpperBound(0); i++)
			{
				UndoPiles[i] = new List<CGameCard>();	
			}
			
			IsUndoPossible = false;
		}
		
		/// <summary>
		/// Clones each card, so later changes to the live cards cannot alter the snapshot. The
		/// stock is not saved.
		/// </summary>
		public static void CreateUndo()
		{
			// can't create undos while cards are moving
			if (ListOfMovingCards.Count > 0)
			{
				return;	
			}

			// save current foundations
			for (int i = 0; i <= Foundations.GetUpperBound(0); i++)
			{
				UndoFoundations[i].Clear();
				foreach (CGameCard card in Foundations[i])
				{
					UndoFoundations[i].Add(card.Clone());	
				}
			}
			
			// save current piles
			for (int i = 0; i <= Piles.GetUpperBound(0); i++)
			{
				UndoPiles[i].Clear();
				foreach (CGameCard card in Piles[i])
				{
					UndoPiles[i].Add(card.Clone());	
				}
			}
			
			IsUndoPossible = true;
		}
		
		/// <summary>
		/// Rebuilds piles and foundations from clones of the snapshot, leaving the snapshot intact;
		/// only one step back is possible, because the flag is cleared afterwards.
		/// </summary>
		public static void RestoreUndo()
		{
			// can't do undos while cards are moving
			if (ListOfMovingCards.Count > 0)
			{
				return;	
			}
			
			// check if an undo is possible
			if (IsUndoPossible == false)
			{
				Sounds.PlayInvalidAction();
				return;	
			}
			
			// restore foundations
			for (int i = 0; i <= Foundations.GetUpperBound(0); i++)
			{
				Foundations[i].Clear();
				foreach (CGameCard card in UndoFoundations[i])
				{
					Foundations[i].Add(card.Clone());
				}
			}
			
			// restore piles
			for (int i = 0; i <= Piles.GetUpperBound(0); i++)
			{
				Piles[i].Clear();
				foreach (CGameCard card in UndoPiles[i])
				{
					Piles[i].Add(card.Clone());
				}
			}
			
			// clear selected cards and set undo to impossible since the state was already brought back
			SelectedCards.Clear();
			IsUndoPossible = false;
			Sounds.PlayUndo();
		}
		
		/// <summary>
		/// Removes each card from the stock and every foundation and pile, so callers need not know
		/// where the card came from.
		/// </summary>
		public static void RemoveCards(List<CGameCard> cardsToRemove)
		{
			foreach (CGameCard card in cardsToRemove)
			{
				Stock.Remove(card);
				
				foreach (List<CGameCard> cardFoundation in Foundations)
				{
					cardFoundation.Remove(card);	
				}
				
				foreach (List<CGameCard> cardPile in Piles)
				{
					cardPile.Remove(card);	
				}
			}
		}
		
		/// <summary>
		/// Counts only cards at rest in foundations and piles; the stock and cards in flight are
		/// excluded.
		/// </summary>
		public static int CountCards()
		{
			int count = 0;
			for (int i = 0; i <= Foundations.GetUpperBound(0); i++)
			{
				count = count + Foundations[i].Count;	
			}
			for (int i = 0; i <= Piles.GetUpperBound(0); i++)
			{
				count = count + Piles[i].Count;	
			}
			
			return count;
		}
		
		public static int CountCardsLeft()
		{
			// Assumes a 52-card deck and subtracts only cards already on foundations.
			int totalCards = 52;
			for (int i = 0; i <= Foundations.GetUpperBound(0); i++)
			{
				totalCards = totalCards - Foundations[i].Count;	
			}
			
			return totalCards;
		}
		
		public static int GetLongestPileIndex()
		{
			int index = 0;
			// The strict comparison keeps the lowest index when piles tie in length.
			for (int i = 0; i <= 12; i++)
			{
				if (Piles[i].Count > Piles[index].Count)
				{
					index = i; 
				}
			}
			
			return index;
		}
		
		/// <summary>
		/// The first card adds its full height of 124 and each further card adds one separation.
		/// For example, 10 cards at 24 give 124 + 9 * 24 = 340.
		/// </summary>
		public static int GetPileHeight(int pileIndex)
		{
			if (Piles[pileIndex].Count == 0)
			{
				return 0;	
			}
			
			int height = 124;
			for (int i = 1; i <= Piles[pileIndex].Count - 1; i++)
			{
				height = height + CardSeparation;
			}
			
			return height;
		}

		public static void UpdateCardSeparation()
		{
			if (ListOfMovingCards.Count > 0)
			{
				return;
			}
			
			// Always measures against the lower-row y (390), whichever row the longest pile is in.
			// For example, a 12-card pile needs 390 + 124 + 11 * s <= 720, so s shrinks from 24 to
			// 18 (712), since 19 gives 723.
			int y = GetPileY(7);
			int longestPileIndex = GetLongestPileIndex();
			CardSeparation = 24;
			while (y + GetPileHeight(longestPileIndex) > 720)
			{
				CardSeparation--;
			}
		}
		
		/// <summary>
		/// A round is dealt when the counter reaches PopulatingPilesCardIndex *
		/// PopulatingPilesCounterInterval, and the interval shrinks by 2 after each round. The
		/// rounds therefore start at counters 0, 48, 92 and 132, speeding up as dealing goes on.
		/// Each round takes up to 13 cards from the end of the stock, one per pile.
		/// </summary>
		public static void UpdatePopulatingPiles()
		{
			if (PopulatingPilesCounter >= PopulatingPilesCardIndex * PopulatingPilesCounterInterval)
			{
				List<CGameCard> cards = new List<CGameCard>();
				for (int cohorteIndex = 0; cohorteIndex <= 12; cohorteIndex++)
				{
					// When fewer than 13 cards remain, only that many are taken, and they go to
					// piles 0 up to count - 1.
					if (Stock.Count - 1 - cohorteIndex >= 0)
					{
						cards.Add(Stock[Stock.Count - 1 - cohorteIndex]);	
					}
				}
				cards.Reverse();

				// After the reverse, the card that was last in Stock goes to pile 0, and higher
				// piles get cards from further back in the stock.
				for (int cohorteIndex = 0, pileIndex = cards.Count - 1; cohorteIndex <= cards.Count - 1; cohorteIndex++, pileIndex--)
				{
					List<CGameCard> cardsToMove = new List<CGameCard>(new CGameCard[] {cards[cohorteIndex]});
					StartMovement(cardsToMove, ECardLocation.Pile, pileIndex, PopulatingPilesCardIndex, false);	
				}
				
				if (cards.Count > 0)
				{
					// One sound per round instead of per card, since StartMovement stays silent
					// while dealing.
					Sounds.PlayMoveCard();	
				}

				PopulatingPilesCardIndex++;
				PopulatingPilesCounterInterval = PopulatingPilesCounterInterval - 2;
			}
			
			PopulatingPilesCounter++;
			
			// Play starts once no animation is in flight; the first call never gets here with an
			// empty list, because its round has just queued movements.
			if (ListOfMovingCards.Count == 0)
			{
				CardsInStockAtTheBeginning = Stock.Count;
				GameplayState = EGameplayState.Playing;
			}
		}

		/// <summary>
		/// Only card numbers are compared: if no pile has a higher card above a lower one, every
		/// top card can be sent up in order, so the game switches to automatic completion.
		/// </summary>
		public static void CheckGameReadyToBeAutoCompleted()
		{
			// check that every pile is in descending order
			foreach (List<CGameCard> pile in Piles)
			{
				if (pile.Count > 1)
				{
					for (int i = 1; i <= pile.Count - 1; i++)
					{
						if (pile[i].Number > pile[i - 1].Number)
						{
							return;	
						}
					}
				}
			}
			
			// all cards can be automatically sent to foundations
			GameplayState = EGameplayState.Completing;
			return;
		}
		
		/// <summary>
		/// Waits for all animations to end, then treats the game as won when every foundation's top
		/// card is a king.
		/// </summary>
		public static void CheckGameCompleted()
		{
			if (ListOfMovingCards.Count == 0)
			{
				bool allKingsInFoundations = true;
				for (int i = 0; i <= 3; i++)
				{
					if (Foundations[i].Count == 0 || Foundations[i].Last().Number != 13)
					{
						allKingsInFoundations = false;
					}
				}
				
				if (allKingsInFoundations && Globals.Menu.CurrentMenu == EMenus.NoMenu)
				{
					Globals.Menu.LoadCongratulationsMenu();
				}
			}
		}
		
		/// <summary>
		/// Once the delay set by the last StartMovement has run out, starts at most one move per
		/// call. It takes the first foundation and pile pair, in index order, where the pile's top
		/// card is an ace for an empty foundation or the next card of the foundation's suit.
		/// </summary>
		public static void UpdateAutomoving()
		{
			if (AutomovingCounter > 0)
			{
				AutomovingCounter--;	
			}
			
			if (AutomovingCounter <= 0)
			{
				for (int foundationIndex = 0; foundationIndex <= 3; foundationIndex++)
				{
					if (IsLocked(ECardLocation.Foundation, foundationIndex) == false)
					{
						CGameCard cardFromFoundation = Foundations[foundationIndex].LastOrDefault();
						
						for (int pileIndex = 0; pileIndex <= Piles.GetUpperBound(0); pileIndex++)
						{
							CGameCard cardFromPile = Piles[pileIndex].LastOrDefault();
							
							if (cardFromPile != null)
							{
								if ((cardFromFoundation == null && cardFromPile.Number == 1) ||
									(cardFromFoundation != null && cardFromPile.Suit == cardFromFoundation.Suit && cardFromPile.Number == cardFromFoundation.Number + 1))
								{
									if (IsLocked(ECardLocation.Pile, pileIndex) == false)
									{
										List<CGameCard> cardsToMove = new List<CGameCard>();
										cardsToMove.Add(cardFromPile);
										
										StartMovement(cardsToMove, ECardLocation.Foundation, foundationIndex, null, false);
										return;
									}
								}
							}
						}
					}
				}
			}
			
		}
		
		/// <summary>
		/// Navigation, selection, undo and foundation moves, all triggered on the frame a key goes
		/// down, except for the held-key repeats below.
		/// </summary>
		public static void UpdatePlaying()
		{
			// timer
			TimeFrames++;
			
			// update cursor so it's animated
			Cursor.UpdateAnimation();
			
			// wait delay to repeat input
			if (WaitToRepeatCounter > 0)
			{
				WaitToRepeatCounter--;
			}
			
			// move cursor
			if (Input.PressedState.Left == false && Input.PressedState.Right == false)
			{
				if ((Input.PressedState.Up && Input.PreviousPressedState.Up == false) ||
					(Cursor.Location == ECardLocation.Foundation &&
					 Input.PressedState.Up &&
					 Input.PreviousPressedState.Up &&
					 WaitToRepeatCounter == 0))
				{
					// The first press waits 25 frames before repeating, and each repeat while held
					// waits 10.
					WaitToRepeatCounter = (Input.PreviousPressedState.Up ? 10 : 25);
					Cursor.MoveUp();
				}
			
				if ((Input.PressedState.Down && Input.PreviousPressedState.Down == false) ||
					(Cursor.Location == ECardLocation.Foundation &&
					 Input.PressedState.Down &&
					 Input.PreviousPressedState.Down &&
					 WaitToRepeatCounter == 0))
				{
					WaitToRepeatCounter = (Input.PreviousPressedState.Down ? 10 : 25);
					Cursor.MoveDown();
				}
			}
			
			if ((Input.PressedState.Left && Input.PreviousPressedState.Left == false) ||
				(Input.PressedState.Left && Input.PreviousPressedState.Left && WaitToRepeatCounter == 0))
			{
				WaitToRepeatCounter = (Input.PreviousPressedState.Left ? 10 : 25);
				Cursor.MoveLeft();
			}
			
			if ((Input.PressedState.Right && Input.PreviousPressedState.Right == false) ||
				(Input.PressedState.Right && Input.PreviousPressedState.Right && WaitToRepeatCounter == 0))
			{
				WaitToRepeatCounter = (Input.PreviousPressedState.Right ? 10 : 25);
				Cursor.MoveRight();
			}

			// show first card in each pile if so pressed	
			if (Input.PressedState.ShowAces)
			{
				ShowAcesFrames = 30;
			}
			
			// undo last move
			if (Input.PressedState.Undo && Input.PreviousPressedState.Undo == false)
			{
				RestoreUndo();
			}
			
			// deselect cards
			if (Input.PressedState.DeselectCard && Input.PreviousPressedState.DeselectCard == false)
			{
				if (SelectedCards.Count > 0)
				{
					SelectedCards.Clear();
					Sounds.PlayDeselectCard();
				}
			}
			
			// move to foundation
			if (Input.PressedState.MoveToFoundation && Input.PreviousPressedState.MoveToFoundation == false)
			{
				if (IsLocked(Cursor.Location, Cursor.LocationIndex))
				{
					Sounds.PlayInvalidAction();
				}
				else
				{
					MoveToFoundation();
				}
			}

			// select card or move it
			if (Input.PressedState.SelectCard && Input.PreviousPressedState.SelectCard == false)
			{
				// The return skips selection too, so pressing on a location that is receiving
				// cards does nothing else.
				if (IsLocked(Cursor.Location, Cursor.LocationIndex))
				{
					Sounds.PlayInvalidAction();
					return;	
				}
				
				// already have a card selected, check for a valid move
				if (SelectedCards.Count > 0)
				{
					// If the move is invalid, control falls through to SelectCards, which
					// deselects on the same top card and otherwise plays the invalid sound.
					bool isValidMove = CheckMovement(false);
					if (isValidMove)
					{
						CheckMovement(true);
						return;
					}
				}
				
				SelectCards();
			}
		}
		
		/// <summary>
		/// Every movement is updated each call, but only the first finished one is removed from the
		/// list; any others stay until later calls.
		/// </summary>
		public static void UpdateMovingCards()
		{
			List<CMovingCards> listOfCardsToRemove = new List<CMovingCards>();
			
			foreach (CMovingCards movingCards in ListOfMovingCards)
			{
				movingCards.Update();
				if (movingCards.Finished)
				{
					listOfCardsToRemove.Add(movingCards);
				}
			}
			
			foreach (CMovingCards removingCards in listOfCardsToRemove)
			{
				ListOfMovingCards.Remove(removingCards);
				break;
			}

		}

		public static void Update()
		{
			// Counted down before the menu check, so the ace display also runs out while a menu is
			// open.
			if (ShowAcesFrames > 0)
			{
				ShowAcesFrames--;	
			}
			
			// if menu is active don't process anything else
			if (Globals.Menu.CurrentMenu != EMenus.NoMenu)
			{
				return;
			}
			
			// update game state
			if (Input.PressedState.MenuStart && Input.PreviousPressedState.MenuStart == false || Input.LastUsedPlayerIndexIsConnected == false)
			{
				Input.SetAllPreviousMenuPressed();
				Globals.Menu.LoadMainMenu();
				Sounds.MenuSelect.Play();
				return;
			}
			else
			{
				switch (GameplayState)
				{
					case EGameplayState.PopulatingPiles:
						UpdatePopulatingPiles();
						break;
						
					case EGameplayState.Playing:
						// Separation is set before input, so the cursor position in this frame
						// uses the current layout.
						UpdateCardSeparation();
						UpdatePlaying();
						CheckGameReadyToBeAutoCompleted();
						break;
					
					case EGameplayState.Completing:
						UpdateAutomoving();
						CheckGameCompleted();
						break;	
				}
			}
			
			// update cards
			UpdateMovingCards();
			
			// no more movements in demo version, advertise full game
			if (Globals.IsTrial)
			{
				// Reached only while no menu is open, so the demo menu opens once the player has
				// made more than 30 moves.
				if (TrialMovements > 30)
				{
					Input.SetAllPreviousMenuPressed();
					Globals.Menu.LoadDemoAdForMovementLimitMenu();	
				}
			}
		}
	}
}
