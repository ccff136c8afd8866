using System;
using System.Collections.Generic;

namespace NorleTia.Social
{
    /// <summary>
    /// Интерфейс сущности, которая осуществляет взаимодействие с соц.сетью:
    /// Логин, Разлогин, Отправка приглашений и прочее.
    /// </summary>
    public interface ISocialNetwork
    {
        /// <summary>
        /// Вызывается при изменении сетевой
        /// </summary>
        event Action OnStateChange;

        /// <summary>
        /// Инициализация соц сети
        /// </summary>
        /// <param name="onInitComplete">колбэк окончания инициализации, состояние сессии</param>
        void Init(Action<bool> onInitComplete);

        /// <summary>
        /// Инициализирована ли соц сеть
        /// </summary>
        /// <returns></returns>
        bool IsInited();

        /// <summary>
        /// Залогиниться в соц сеть
        /// </summary>
        /// <param name="onLoginComplete">колбэк завершения логина, идентификатор сессии</param>
        void Login(Action<string> onLoginComplete);

        /// <summary>
        /// Выйти из социальной сети
        /// </summary>
        /// <param name="onLogoutComplete">выхода</param>
        void Logout(Action onLogoutComplete);

        /// <summary>
        /// Удалить все сообщения
        /// </summary>
        void DeleteSocialRequests();

        /// <summary>
        /// Отправить запрос друзьям
        /// </summary>
        /// <param name="data">данные оповещения</param>
        void SendReminder(RemainderData data);

        /// <summary>
        /// Загрузить всех друзей.
        /// Дополнительно загружает аватарку для каждого друга.
        /// После окончания загрузки всех аватаров вызывается onLoadFriendsComplete
        /// </summary>
        /// <param name="onLoadFriendsComplete"></param>
        /// <param name="friendsToInviteLimit"></param>
        [Obsolete("Use " + nameof(friendsController))]
        void LoadAllFriends(Action onLoadFriendsComplete, int friendsToInviteLimit = 0);

        /// <summary>
        /// Друзья для приглашения
        /// </summary>
        [Obsolete("Use " + nameof(friendsController))]
        IEnumerable<SNInviteFriend> allInviteFriends { get; }

        /// <summary>
        /// Список всех установленных друзей
        /// </summary>
        [Obsolete("Use " + nameof(friendsController))]
        IEnumerable<string> allInstalledFriends { get; }

        /// <summary>
        /// Контроллер друзей для конкретной соц. сети.
        /// </summary>
        SNBaseFriendsController friendsController { get; }

        /// <summary>
        /// Получить информацию о друзьях
        /// </summary>
        /// <param name="onComplete">событие окончания загрузки</param>
        void GetFriendsData(Action<IList<SNFriendData>> onComplete);

        /// <summary>
        /// Загрузить информацию о себе
        /// </summary>
        /// <param name="onUserLoadComplete"></param>
        void LoadUserData(Action<SNUserData> onUserLoadComplete);

        /// <summary>
        /// Создать пост в соц. сети
        /// </summary>
        /// <param name="postData">данные поста</param>
        /// <param name="onComplete">событие создания поста</param>
        void MakePost(SNPostData postData, Action<bool> onComplete);

        /// <summary>
        /// Показать окно для приглашения друзей
        /// </summary>
        [Obsolete("Use " + nameof(friendsController))]
        void ShowInviteDialog(string[] excludeIDs, string title, string message);

        /// <summary>
        /// Приглашаем друзей
        /// </summary>
        /// <param name="friendsIds">список id друзей для отправки приглашений</param>
        /// <param name="title">заголовок приглашения</param>
        /// <param name="message">текст приглашения</param>
        [Obsolete("Use " + nameof(friendsController))]
        void InviteFriends(string[] friendsIds, string title, string message);

        /// <summary>
        /// Проверить состояние сессии. true если сессия в норме
        /// </summary>
        bool isSessionValid { get; }

        /// <summary>
        /// Вызывается при старте загрузки друзей
        /// </summary>
        event Action OnLoadingStarted;

        /// <summary>
        /// Вызывается при окончании загрузки друзей
        /// </summary>
        event Action OnLoadingFinished;

        /// <summary>
        /// Загружаем список друзей, когда true
        /// </summary>
        bool isLoadingInProgress { get; }

        /// <summary>
        /// Вызывается когда пользователи приняли приглашение
        /// </summary>
        [Obsolete("Use " + nameof(friendsController))]
        event Action<IList<string>> OnFriendsInvited;

        /// <summary>
        /// Callers can branch on this flag before using the session, friends or posting members.
        /// Several friend members are marked obsolete in favour of friendsController, and new code
        /// should go through it: LoadAllFriends, allInviteFriends, allInstalledFriends,
        /// ShowInviteDialog, InviteFriends, OnFriendsInvited and ResetFriends.
        /// </summary>
        bool isRealNetwork { get; }

        /// <summary>
        /// Получить ключ доступа
        /// </summary>
        string accessToken { get; }

        /// <summary>
        /// Label for this network. Reset clears user and friend data together, while the obsolete
        /// ResetFriends clears friends only. accessToken and isSessionValid describe the current
        /// login.
        /// </summary>
        string name { get; }

        /// <summary>
        ///  Сброс информации о друзьях
        /// </summary>
        [Obsolete("Use " + nameof(friendsController))]
        void ResetFriends();

        /// <summary>
        /// Сброс информации о себе, друзьях и т.д.
        /// </summary>
        void Reset();
    }
}
