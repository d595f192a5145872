/*
 * Sets up a 1280x720 window that steps at a fixed 60 frames per second, registers itself in
 * Globals, and runs the per-frame loop. base.Initialize calls LoadContent, so gameplay is reset
 * and the main menu opened before any texture, sound or card exists. Each Update reads input first
 * and then runs UpdateFrame, so every part of the frame compares the same current and previous
 * buttons. Draw paints the table and then the menu over it in one sprite batch.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace DalriZo
{
    class CGame : Game
    {
        /// <summary>
        /// Read once, in the constructor; changing it later leaves the step unchanged.
        /// </summary>
        public int FramesPerSecond = 60;

        GraphicsDeviceManager Graphics;
        SpriteBatch MySpriteBatch;

        public CGame()
        {
            Graphics = new GraphicsDeviceManager(this);
            // The layout's figures assume a 1280x720 screen.
            Graphics.PreferredBackBufferWidth = 1280;
            Graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
            IsFixedTimeStep = true;
            // One Update every 1/60 s, about 16.7 ms, so frame counts stand for time: 60 frames
            // make one second.
            TargetElapsedTime = TimeSpan.FromSeconds(1.0 / FramesPerSecond);
            Globals.GameInstance = this;
        }

        protected override void Initialize()
        {
            Gameplay.Initialize();
            Globals.Menu.LoadMainMenu();
            base.Initialize();
        }

        protected override void LoadContent()
        {
            MySpriteBatch = new SpriteBatch(GraphicsDevice);
            Textures.Load(Content);
            Sounds.Load(Content);

            // Four suits times the numbers 1 to 13 gives 52 cards, added suit by suit in
            // declaration order.
            Gameplay.OriginalCards = new List<CGameCard>();
            foreach (ECardSuit suit in Enum.GetValues(typeof(ECardSuit)))
            {
                for (int number = 1; number <= 13; number++)
                {
                    Gameplay.OriginalCards.Add(new CGameCard(number, suit, Textures.LoadCard(Content, suit, number)));
                }
            }
        }

        protected override void Update(GameTime gameTime)
        {
            Input.Update();
            UpdateFrame();
            base.Update(gameTime);
        }

        /// <summary>
        /// Everything of a frame that acts on this frame's input.
        /// </summary>
        public void UpdateFrame()
        {
            Globals.IsTrial = Guide.IsTrialMode;
            Vibration.Update();
            Gameplay.Update();
            Globals.Menu.Update();
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(new Color(0, 100, 40));
            MySpriteBatch.Begin();
            Gameplay.Draw(MySpriteBatch);
            // Drawn after the table so the menu covers it.
            Globals.Menu.Draw(MySpriteBatch);
            MySpriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
