/*
 * Plain mutable holder for a target's id, idDictionary and cells, filled by
 * UnitChooseInfoExtension.
 */
namespace Model
{
    public sealed class UnitChooseTargetWithPoints
    {
        public UnitChooseTargetWithPoints ( )
        {
        }

        public int id { get; set; }
        public int idDictionary { get; set; }
        public M3.Point[] cells { get; set; }
    }
}
