namespace UI.Windows.Match3.Wnd.CardCraft
{
    using System;
    using Battle;
    using Model;
    using UnityEngine;
    using User;

    /// <summary>
    /// Serializable so it can be filled in the inspector, as TestWndCardCraft does. A non-null
    /// battleUnit or infoMode hides the crafting parts of the window.
    /// </summary>
    [Serializable]
    public class WndCardCraftInfo
    {
        /// <summary> Идентификатор юнита, информацию о котором мы показываем </summary>
        public int unitId;

        /// <summary> Вся информация о состоянии сбора карточек </summary>
        public UserCollectionInfo userCollectionInfo;

        /// <summary> Вся информация о состоянии колод </summary>
        public UserDeckInfo userDeckInfo;

        /// <summary> Метод вызывается по завершении крафта </summary>
        public Action onCraftComplete;

        /// <summary> Текущий юнит в игре. Бывает null </summary>
        public IUnit battleUnit;

        /// <summary> только режим просмотра, без паниели краффтов, и банка карт </summary>
        public bool infoMode;
    }
}
