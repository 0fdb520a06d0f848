namespace Plugin
{
    public static class Consts
    {
        /// <summary>
        ///     ИД лицензионного модуля плагина
        /// </summary>
        public const int PluginLicenseModuleId = 21016318;

        /// <summary>
        ///     Sentry Dsn
        /// </summary>
        public const string SentryDsn = "https://SENTRY_PUBLIC_KEY@sentry.example/15";

        /// <summary>
        ///     Адрес ELK для доступа к логам плагина
        /// </summary>
        public const string ElkUrl = "https://elk.example";

        /// <summary>
        ///     Host версия
        /// </summary>
        public const string ReleaseVersion = "10.7.1";

        /// <summary>
        ///     Host окружение
        /// </summary>
        public const string ReleaseType = "dev";

        /// <summary>
        ///     Проект, который популяет логи
        /// </summary>
        public const string ProjectName = "iiko-sailplay";

        /// <summary>
        ///     Источник логов
        /// </summary>
        public const string SourceName = "plugin";
        
        /// <summary>
        ///     Название плагина.
        /// </summary>
        public const string PluginName = "SailPlayPlugin";
    }
}
