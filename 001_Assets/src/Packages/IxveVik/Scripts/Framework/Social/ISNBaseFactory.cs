using System;
using System.Collections.Generic;

namespace NorleTia.Social
{
    /// <summary>
    /// Спимок всех возможных команд унаследованных от <see cref="SNBaseCommand"/>
    /// </summary>
    public interface ISNBaseFactory
    {
        /// <summary>
        /// Получить установленных друзей
        /// </summary>
        SNBaseCommand GetInstalledFriends(Action<IList<string>> onComplete);

        /// <summary>
        /// Получить друзей для приглашения
        /// </summary>
        SNBaseCommand GetFriendsToInvite(Action<IList<SNInviteFriend>> onComplete, int limit = 0);

        /// <summary>
        /// Получить друзей для приглашения с поддержкой постраничности
        /// </summary>
        /// <param name="onComplete">Событие окончания загрузки</param>
        SNFriendsToInvitePagedCommand GetFriendsToInvitePaged(Action<IList<SNInviteFriend>> onComplete);

        /// <summary>
        /// Получить друзей и информацию о них
        /// </summary>
        SNBaseCommand GetFriendsData(Action<IList<SNFriendData>> onComplete);

        /// <summary>
        /// Команда-шаблон
        /// </summary>
        SNBaseCommand GetEmpty(Action onComplete);

        /// <summary>
        /// Инициализировать сетевую
        /// </summary>
        SNBaseCommand GetInit(Action<bool> onComplete, string[] neededPermissions);

        /// <summary>
        /// Залогиниться в сетевую
        /// </summary>
        SNBaseCommand GetLogin(Action<string> onComplete, string[] neededPermissions);

        /// <summary>
        /// Деавторизоваться на сервере
        /// </summary>
        SNBaseCommand GetLogout(Action onComplete);

        /// <summary>
        /// Удалить сообщения
        /// </summary>
        SNBaseCommand GetDeleteRequest();

        /// <summary>
        /// Инвайт друзей
        /// </summary>
        SNBaseCommand GetInvite(SNInviteParams inviteParams, Action<IList<string>> onInvited);

        /// <summary>
        /// Запросить новые права
        /// </summary>
        SNBaseCommand GetPermissions(string[] perms);

        /// <summary>
        /// Получить информацию о себе
        /// </summary>
        SNBaseCommand GetUserInfo(Action<SNUserData> onComplete);

        /// <summary>
        /// Создать пост на стене
        /// </summary>
        SNBaseCommand GetMakePost(SNPostData postData, Action<bool> onComplete);

        /// <summary>
        /// Отправить запрос
        /// </summary>
        SNBaseCommand GetSendReminder(RemainderData data);
    }
}
