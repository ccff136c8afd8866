/*
 * Counts the defeated opponents and turns on that many star objects from the start of the array.
 * The editor-only helpers preview fixed counts.
 */
using System;
using System.Diagnostics;
using NorleTia;
using JetBrains.Annotations;
using Model;
using UI.Lobby.PVE;
using UnityEngine;
using Object = UnityEngine.Object;

using System.Linq;

namespace UI.Lobby.PVE
{
    public class PVEStars : PVETabElement
    {
        [SerializeField] protected GameObject[] Stars;

        public override void Setup(PVETabElementData data)
        {
            var count = data.state.opponents.Count(x => x.isDefeated);
            Setup(count);
        }

        void Setup(int enabledStars)
        {
            for(int i=0; i!=Stars.Length; ++i)
                Stars[i].SetActive(enabledStars > i);
        }

        [UsedImplicitly]
        [Conditional("UNITY_EDITOR")]
        [InspectorButton]
        void DbgSet0()
        {
            Setup(0);
        }

        [UsedImplicitly]
        [Conditional("UNITY_EDITOR")]
        [InspectorButton]
        void DbgSet1()
        {
            Setup(1);
        }

        [UsedImplicitly]
        [Conditional("UNITY_EDITOR")]
        [InspectorButton]
        void DbgSet2()
        {
            Setup(2);
        }

        [UsedImplicitly]
        [Conditional("UNITY_EDITOR")]
        [InspectorButton]
        void DbgSet3()
        {
            Setup(3);
        }
    }
}
