using System;
using Common;
using Common.Json.Converters;
using CORE.CurrencyExchange;
using NorleTia;
using DG.Tweening;
using IndexedLibrary.UI.Packs;
using JetBrains.Annotations;
using M3;
using Model;
using Modules.General.Json.Converters;
using Newtonsoft.Json;
using UI.Components.Timers;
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
