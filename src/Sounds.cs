/*
 * Loads six sound effects once, before any is played, by reading .wav files under the content root
 * as streams instead of through the content manager's Load. Five effects have Play helpers; the
 * menu plays MenuSelect through its field.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace DalriZo
{
    static class Sounds
    {
        public static SoundEffect MoveCard;
        public static SoundEffect InvalidAction;
        public static SoundEffect Undo;
        public static SoundEffect SelectCard;
        public static SoundEffect DeselectCard;
        public static SoundEffect MenuSelect;

        public static void Load(ContentManager content)
        {
            MoveCard = LoadWave(content, "MoveCard");
            InvalidAction = LoadWave(content, "InvalidAction");
            Undo = LoadWave(content, "Undo");
            SelectCard = LoadWave(content, "SelectCard");
            DeselectCard = LoadWave(content, "DeselectCard");
            MenuSelect = LoadWave(content, "MenuSelect");
        }

        // The .wav files are copied as they are by Content.mgcb, so they load without ffmpeg.
        static SoundEffect LoadWave(ContentManager content, string name)
        {
            // With the root "Content", MoveCard reads Content/Sounds/MoveCard.wav, joined with the
            // platform's separator; the using block closes the stream after FromStream returns.
            using (Stream stream = TitleContainer.OpenStream(Path.Combine(content.RootDirectory, "Sounds", name + ".wav")))
            {
                return SoundEffect.FromStream(stream);
            }
        }

        /// <summary>
        /// Each helper needs Load to have run, or its field is still null.
        /// </summary>
        public static void PlayMoveCard()
        {
            MoveCard.Play();
        }

        public static void PlayInvalidAction()
        {
            InvalidAction.Play();
        }

        public static void PlayUndo()
        {
            Undo.Play();
        }

        public static void PlaySelectCard()
        {
            SelectCard.Play();
        }

        public static void PlayDeselectCard()
        {
            DeselectCard.Play();
        }
    }
}
