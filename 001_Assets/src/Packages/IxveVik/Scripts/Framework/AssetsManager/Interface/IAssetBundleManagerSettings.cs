namespace NorleTia.AssetsManager
{
    /// <summary>
    /// Интерфейс настроек AssetBundle менеджера. Эти поля изменять непосредственно в редакторе конфигуратора.
    /// </summary>
    public interface IAssetBundleManagerSettings
    {
        /// <summary>
        /// Имя файла манифеста на сервере.
        /// Указывать без суффикса .json
        /// </summary>
        string manifestName { get; }

        /// <summary>
        /// Базовая ссылка для скачивания: домен + путь. Все файлы бандлов находятся по путям, которые указаны в манифесте.
        /// Итоговые ссылки получаются путем конкатенации serverBaseUrl + bundle path, например "serverBaseUrl/bundle_name_2133987249cs3.unity3d".
        /// </summary>
        string serverBaseUrl { get; }

        /// <summary>
        /// Параметры, добавляемые к каждой ссылке. Например - "?mylabel=SomeLabel&escape=true".
        /// </summary>
        string bundleUrlGetParameters { get; }

        /// <summary>
        /// Готовы ли настройки.
        /// </summary>
        bool isReady { get; }
    }
}
