/*
 * Reads optional targeting data from the raw sourceObject kept by UnitChooseInfo, turning JSON
 * keys into confirm types, id arrays, points and a hero id on demand rather than at parse time.
 */
namespace Model
{
    public static class UnitChooseInfoExtension
    {
        public static ConfirmType GetConfirmType(this UnitChooseInfo info)
        {
            // Only spells carry a confirm type; every other unit type reports None without reading
            // the object.
            return info.type == UnitType.Spell ? info.sourceObject.GetEnum<ConfirmType>("confirmType") : ConfirmType.None;
        }

        public static int[] GetTargetUnits(this UnitChooseInfo info)
        {
            // Reads "targets" as plain ids; GetTargetsWithPoints reads the same key as objects, so
            // which one fits depends on the payload.
            return info.sourceObject.GetIntArray("targets");
        }

        public static int[] GetRowsOrColumns(this UnitChooseInfo info)
        {
            return info.sourceObject.GetIntArray("positionTargets");
        }

        public static UnitChooseTargetWithPoints[] GetTargetsWithPoints(this UnitChooseInfo info)
        {
            var targetsObj = info.sourceObject.GetArray("targets");
            // The result has one entry per element of "targets", and each element is expected to
            // be an object with "id" and "cells".
            var targets = new UnitChooseTargetWithPoints[targetsObj.Count];
            for (var i = 0; i < targetsObj.Count; i++)
            {
                var parsed = new UnitChooseTargetWithPoints
                {
                    id = targetsObj.GetObject(i).GetInt("id"),
                    cells = targetsObj.GetObject(i).GetArray("cells").ParsePoints()
                };
                targets[i] = parsed;
            }

            return targets;
        }

        public static UnitChooseTargetWithPoints GetSingleTargetWithPoint(this UnitChooseInfo info)
        {
            var obj = info.sourceObject.GetObjectOrArray("unit");
            UnitChooseTargetWithPoints single = null;
            // Returns null unless "unit" holds an object; the id comes from "idUnit", not "id".
            if (obj.valueAsObject != null)
            {
                single = new UnitChooseTargetWithPoints
                {
                    id = obj.valueAsObject.GetInt("idUnit"),
                    idDictionary = obj.valueAsObject.GetInt("idDictionary"),
                    cells = obj.GetArray("cells").ParsePoints()
                };
            }
            return single;
        }

        public static long GetHeroId(this UnitChooseInfo info)
        {
            return info.sourceObject.GetInt64("targetHero");
        }
    }
}
