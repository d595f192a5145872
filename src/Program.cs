/*
 * Creates the game, runs its loop until it exits, then disposes it.
 */
namespace DalriZo
{
    static class Program
    {
        static void Main()
        {
            using (CGame game = new CGame())
            {
                game.Run();
            }
        }
    }
}
