/*
 * Editor test hook whose inspector button sends two fixed UITestData move infos through the scene
 * driver's unit move path, with no hint, and logs each resulting unit id and destination.
 */
using Model;
using UI.Battle.UnitCard;
using UnityEngine;

namespace UI.Battle.Test
{
    public class TestGameScene : MonoBehaviour
    {
        public BattleSceneDriver driver;

        private static void OnMoveCard(UnitMoveResult[] res)
        {
            for (int i = 0; i < res.Length; i++)
                Debug.Log($"moved:{res[i].id}, to:{res[i].where}");
        }

        [NorleTia.InspectorButton]
        public void TestOnUnitMove()
        {
            driver.OnUnitsMove(new[] {UITestData.testMoveInfo1, UITestData.testMoveInfo2}, OnMoveCard, null);
        }
    }
}
