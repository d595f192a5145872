/*
 * Loads the shared cursor and foundation textures and the scoreboard font, and loads each card's
 * texture by a name built from its suit and number.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DalriZo
{
    static class Textures
    {
        public static Texture2D Cursor;
        public static Texture2D Foundation;
        public static SpriteFont ScoreboardSpriteFont;

        public static void Load(ContentManager content)
        {
            Cursor = content.Load<Texture2D>("Textures/Cursor");
            Foundation = content.Load<Texture2D>("Textures/Foundation");
            ScoreboardSpriteFont = content.Load<SpriteFont>("Fonts/Scoreboard");
        }

        public static Texture2D LoadCard(ContentManager content, ECardSuit suit, int number)
        {
            // An enum concatenates as its name, so suit H and number 12 ask for "Cards/H12".
            return content.Load<Texture2D>("Cards/" + suit + number);
        }
    }
}
