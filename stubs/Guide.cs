// Stand-in for the marketplace's trial state, which XNA read from GamerServices' Guide and
// MonoGame lacks. The marketplace is a billing service and is not rebuilt: this always answers
// trial (unpaid). Nothing in the game sets it; only a test's own call to SetPaidForTest may.
namespace Microsoft.Xna.Framework.GamerServices
{
    static class Guide
    {
        static bool Paid;

        public static bool IsTrialMode
        {
            get
            {
                return Paid == false;
            }
        }

        internal static void SetPaidForTest(bool paid)
        {
            Paid = paid;
        }
    }
}
