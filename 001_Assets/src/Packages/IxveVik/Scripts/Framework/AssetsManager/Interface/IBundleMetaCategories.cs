namespace NorleTia.AssetsManager
{
    /// <summary>
    /// Конкретная реализация мета-тегов для разных категорий бандлов
    /// </summary>
    public interface IBundleMetaCategories
    {
        /// <summary>
        /// Все категории бандлов
        /// </summary>
        string[] categories { get; }

        /// <summary>
        /// Из переданной мета дату возвращает какого любо из категорий относится бандл
        /// </summary>
        string GetCategoryFromMeta(string json);
    }
}
