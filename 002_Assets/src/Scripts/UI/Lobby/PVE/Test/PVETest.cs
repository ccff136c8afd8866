/*
 * Test component that fills a PVE tab element with fixed sample data. MakeState builds three
 * opponents whose flag comes from the defeated argument; the first gets the opposite value of the
 * other two. It makes the first opponent current, sets showStartGame and a chest timer of 20
 * minutes, i.e. 1200 seconds. TestController only logs opponent changes. Start applies the
 * not-defeated variant, and two inspector buttons switch between both variants.
 */
using System;
using NorleTia;
using Model;
using Model.Impl.PVE;
using UnityEngine;

namespace UI.Lobby.PVE.Test
{
    public class PVETest : MonoBehaviour
    {
        [SerializeField]
        protected PVETabElement _elementsGroup;

        private class TestController : PVEAbstractController
        {
            /// <summary>
            /// The state argument is ignored; this controller keeps no data.
            /// </summary>
            public TestController(PVEState state)
            {
            }

            public override void ChangeOpponent(IPVEOpponent opponent)
            {
                Log.Trace("ChangeOpponent {0}", opponent.id);
            }

            public override void SetCurrentOpponent(IPVEOpponent opponent)
            {
                Log.Trace("SetCurrentOpponent {0}", opponent.id);
            }
        }

        private static PVETabElementData MakeState(bool defeated)
        {
            IPVEOpponent[] opponents =
            {
                new PVEOpponent(1, "spearman", !defeated),
                new PVEOpponent(2, "crossbowman", defeated),
                new PVEOpponent(3, "Blacksmith", defeated)
            };
            var state = new PVEState(
                opponents,
                currentOpponent: opponents[0],
                showStartGame: true,
                timeUntilChest: (long)TimeSpan.FromMinutes(20).TotalSeconds,
                opponentsRespawnCount: 0
            );
            return new PVETabElementData(state, new TestController(state), 1);
        }

        private void Start()
        {
            SetupAllNotDefeated();
        }

        [InspectorButton]
        public void SetupAllNotDefeated()
        {
            _elementsGroup.Setup(MakeState(false));
        }

        [InspectorButton]
        public void SetupAllDefeated()
        {
            _elementsGroup.Setup(MakeState(true));
        }
    }
}
