namespace NorleTia.Notifications
{
    interface INotificationTokenProvider
    {
        /// <summary>
        /// Obtained through AskForPermissions. Read it only after that flow has produced a code.
        /// </summary>
        string token { get; }

        /// <summary>
        /// Сначала подписываемся на получение нотификейшенов, асинхронно запрашиваем разрешения на пуш-нотификейшены
        /// у юзера и получаем код. Если пользователь отказался, вызываем `OnRegisterError`.
        /// Мертвые коды подписываем, и больше пушей не получаем.
        /// </summary>
        void AskForPermissions();
    }
}
