/*
 * Decodes the arguments of battle actions into typed data. GetUnitsChooseActionData requires a
 * UnitChoose action and a ready catalog. It parses the "units" array into UnitChooseInfo entries
 * and the optional "spell" object into one more entry. GetUnitMoveInfo requires a UnitMove action
 * and reads the arguments as an array of per-unit entries, each with allowed cells. ParsePoints
 * turns [x, y] pairs into points.
 */
using System;
using NorleTia;
using JetBrains.Annotations;

namespace Model
{
	public static class DoActionExtension
	{
		public static UnitsChooseActionData GetUnitsChooseActionData(this IDoAction action, ICatalog catalog)
		{
		    if (action == null)
                throw new ArgumentNullException("action");
		    if (catalog == null)
                throw new ArgumentNullException("catalog");

            if (action.action != BattleAction.UnitChoose)
				throw new ArgumentException("Is not UnitChoose action.", "action");

			if (!catalog.isReady)
				throw new ArgumentException("Catalog is not ready", "catalog");

			// GetUnitChooseInfo repeats the same argument checks, so it is also safe to call on
			// its own.
			var unitChooseInfo = GetUnitChooseInfo(action, catalog);

			var obj = action.args.GetObjectOrArray("spell");
			UnitChooseInfo renovationInfo = null;
			// renovationInfo stays null unless the "spell" value reads as an object.
			if (obj.valueAsObject != null)
				renovationInfo = UnitChooseInfo.Parse(catalog, obj);

			return new UnitsChooseActionData(unitChooseInfo, renovationInfo);
		}

        private static UnitChooseInfo[] GetUnitChooseInfo([NotNull]this IDoAction action, [NotNull]ICatalog catalog)
		{
            if (action == null) throw new ArgumentNullException("action");
            if (catalog == null) throw new ArgumentNullException("catalog");

            if (action.action != BattleAction.UnitChoose)
				throw new ArgumentException("Is not UnitChoose action.", "action");

			if (!catalog.isReady)
				throw new ArgumentException("Catalog is not ready", "catalog");

			var array = action.args.GetArray("units");

			return array.ParseAsArray(x => UnitChooseInfo.Parse(catalog, x));
		}

		public static UnitMoveInfo[] GetUnitMoveInfo([NotNull] this IDoAction action)
		{
		    if (action == null)
                throw new ArgumentNullException("action");

            if (action.action != BattleAction.UnitMove)
				throw new ArgumentException("Is not UnitMove action.", "action");

			// For UnitMove the arguments are themselves the array, not an object holding one.
			return ParseUnitMoveInfo(action.args.valueAsArray);
		}


		private static UnitMoveInfo[] ParseUnitMoveInfo(IArray obj)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

			var res = new UnitMoveInfo[obj.Count];
			for (var i = 0; i < obj.Count; ++i)
			{
				// Each element must carry "idUnit" and a "cells" array of points.
				res[i] = new UnitMoveInfo
				{
					id = obj.GetObject(i).GetInt("idUnit"),
					allowedCells = ParsePoints(obj.GetObject(i).GetArray("cells"))
				};
			}

			return res;
		}

		public static M3.Point[] ParsePoints([NotNull] this IArray pointsArray)
		{
		    if (pointsArray == null)
                throw new ArgumentNullException("pointsArray");

            var parsedPoints = new System.Collections.Generic.List<M3.Point>(pointsArray.Count);
			for (var i = 0; i != pointsArray.Count; ++i)
			{
				// Only the first two ints are used; for example [3, 4] becomes Point(3, 4), and a
				// shorter entry throws IndexOutOfRangeException.
				var arr = pointsArray.GetIntArray(i);
				var point = new M3.Point(arr[0], arr[1]);
				parsedPoints.Add(point);
			}

			return parsedPoints.ToArray();
		}
	}
}
