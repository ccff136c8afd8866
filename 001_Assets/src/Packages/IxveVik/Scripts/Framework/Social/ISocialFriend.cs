namespace NorleTia.Social
{
    /// <summary>
    /// Интейфейс контракта с друзьями в соц. сетях
    /// </summary>
    public interface ISocialFriend
    {
        /// <summary>
        /// URL аватарки друга
        /// </summary>
        string avatarUrl { get; }

        /// <summary>
        /// Имя пользователя
        /// </summary>
        string userName { get; }
    }
}
