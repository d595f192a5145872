/*
 * Holds one card's number, suit and texture, all fixed at construction through private setters,
 * while IsDownturned stays publicly writable; the color is derived from the suit on each read.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;

namespace DalriZo
{
    class CGameCard
    {
        int PNumber;
        ECardSuit PSuit;
        Texture2D PImage;
        public bool IsDownturned;

        public int Number
        {
            get
            {
                return this.PNumber;
            }
            private set
            {
                this.PNumber = value;
            }
        }

        public ECardSuit Suit
        {
            get
            {
                return this.PSuit;
            }
            private set
            {
                this.PSuit = value;
            }
        }

        public Texture2D Image
        {
            get
            {
                return this.PImage;
            }
            private set
            {
                this.PImage = value;
            }
        }

        /// <summary>
        /// Any suit other than C or S is reported as red, so a suit value not listed here also
        /// comes out red.
        /// </summary>
        public ECardColor Color
        {
            get
            {
                if (Suit != ECardSuit.C && Suit != ECardSuit.S)
                {
                    return ECardColor.Red;
                }

                return ECardColor.Black;
            }
        }

        public CGameCard(int number, ECardSuit suit, Texture2D image)
        {
            Number = number;
            Suit = suit;
            Image = image;
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: the clone shares the same Texture2D object, and a
        /// later change to one card's IsDownturned does not affect the other.
        /// </summary>
        public CGameCard Clone()
        {
            return (CGameCard)this.MemberwiseClone();
        }
    }
}
