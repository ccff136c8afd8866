namespace NorleTia.Social.OK
{
    /// <summary>
    /// Интерфейс для получения адреса для того, чтобы не проходить капчу.
    /// </summary>
    public interface IPhotoRedirect
    {
        /// <summary>
        /// Maps one photo URL to the address that is actually requested.
        /// </summary>
        string Redirect(string photoUrl);
    }
}
