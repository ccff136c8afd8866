/*
 * Summarizes an array of color demands as one hash or one readable string.
 */
using System.Linq;
using System.Text;

namespace Model
{
    public static class UnitColorDemandExtension
    {
        public static int CalcHash(this UnitColorDemand[] colors)
        {
            // XOR makes the hash independent of order, an empty array returns the seed, and two
            // equal demands cancel each other out.
            var hash = colors.Aggregate (0x7AAAAAAA, (current, colorDemand) => current ^ colorDemand.GetHashCode ());

            return hash;
        }

        public static string BuildString(this UnitColorDemand[] colors)
        {
            var builder = new StringBuilder();
            foreach (var cd in colors)
            {
                if (builder.Length != 0)
                    builder.Append(",");

                // Produces color*count entries joined by commas, e.g. two demands give "X*2,Y*1"
                // with X and Y the color names; an empty array gives an empty string.
                builder.AppendFormat("{0}*{1}", cd.color, cd.count);
            }

            return builder.ToString();
        }
    }
}
