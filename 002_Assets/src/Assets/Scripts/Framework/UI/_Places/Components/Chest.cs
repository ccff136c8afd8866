/*
 * Modes of a chest button. They have no explicit values, so they run from 0 to 2 in declaration
 * order.
 */
using System;
using NorleTia;
using DG.Tweening;
using JetBrains.Annotations;
using M3;
using Model;
using UI.Windows.Match3.Wnd.WinLooseBattle;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;
namespace UI.Chest
{
    public enum ButtonMode
    {
        OpenFree,   // Бесплатно
        OpenNowPay, // Открыть сейчас
        Buy         // Купить 
    }

}
