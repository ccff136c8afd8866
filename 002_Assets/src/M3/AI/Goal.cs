/*
 * Level goal that pairs a color with a required count and reads and writes the two values as the
 * integers "color" and "count".
 */
using NorleTia.JSON;

namespace M3.AI
{
    public class Goal
    {
        public Colors color;

        public int count;

        public Goal()
        {

        }

        public Goal(NorleTia.IObject obj)
        {
            // The stored integer is cast straight to Colors, with no range check.
            color = (Colors)obj.GetInt("color");
            count = obj.GetInt("count");
        }

        public NorleTia.IObject Serialize()
        {
            var obj = new JsonObject();
            obj.SetInt64("color", (long)color);
            obj.SetInt64("count", count);
            return obj;
        }
    }
}
