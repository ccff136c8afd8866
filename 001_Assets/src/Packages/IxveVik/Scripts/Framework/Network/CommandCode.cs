namespace NorleTia.Network
{
    /// <summary>
    /// Stored as long. The numeric order does not follow the grouping. 0 to 5 are transport and
    /// response-format checks, 300 to 304 are game-specific, 400 to 455 come from the old error
    /// body and 550 to 553 from the new one. -1 marks an undefined error. Because success is 0, a
    /// default-initialized CommandCode reads as ERR_SUCCESS, not ERR_UNDEFINED, so failure paths
    /// must set the code explicitly. The 300, 400 and 550 ranges correspond to codes named in
    /// server error responses, so their numbers must stay unchanged.
    /// </summary>
    public enum CommandCode : long
    {
        /// <summary>
        /// Код неопределенной ошибки
        /// </summary>
        ERR_UNDEFINED = -1,

        /// <summary>
        /// Код успешного выполнения
        /// </summary>
        ERR_SUCCESS = 0,

        /// <summary>
        /// Сетевая ошибка
        /// </summary>
        ERR_NETWORK_ERROR = 1,

        /// <summary>
        /// Неверный формат ответа сервера. Ответ не в JSON-формате
        /// </summary>
        ERR_RESPONCE_FORMAT_NOT_JSON = 2,

        /// <summary>
        /// Неверный формат ответа сервера. Отсутствует идентификатор команды
        /// </summary>
        ERR_RESPONCE_FORMAT_CMD_ID = 3,

        /// <summary>
        /// Неверный ответ сервера. Данные команды не указаны
        /// </summary>
        ERR_RESPONCE_FORMAT_DATA_NOT_SET = 4,

        /// <summary>
        /// Неверный выходной формат сервера. Формат - не объект
        /// </summary>
        ERR_RESPONCE_FORMAT_NOT_OBJECT = 5,


        // коды из СТАРОГО тела ErrorResponde

        /// <summary>
        /// Код ошибки, соответствующий "400 – Invalid version" 
        /// </summary>
        ERR_VERSION = 400,
        /// <summary>
        /// Код ошибки, соответствующий "401 – Authorization required" 
        /// </summary>
        ERR_AUTHORIZATION_REQUIRED_FOR_METHOD = 401,
        /// <summary>
        /// Код ошибки, соответствующий "411 – Wrong processing params" 
        /// </summary>
        ERR_REQUEST_FORMAT = 411,
        /// <summary>
        /// Код ошибки, соответствующий "450 – Wrong technical device info" 
        /// (если отсылается через user.login - мы отказереваем в выдаче сессии,
        /// если отсылается в любом другом запросе - отказываем в выполнении команды)
        /// </summary>
        ERR_DEVICE_CHANGED = 450,
        /// <summary>
        /// Код ошибки, соответствующий "451 – Expired session" 
        /// </summary>
        ERR_SESSION_EXPIRED = 451,
        /// <summary>
        /// Код ошибки, соответствующий "452 – Old api version" 
        /// </summary>
        ERR_OLD_API_VERSION = 452,
        /// <summary>
        /// Код ошибки, соответствующий "453 – Maintenance in progress" 
        /// </summary>
        ERR_MAINTENANCE_MODE = 453,
        /// <summary>
        /// Код ошибки, соответствующий "454 – User not created, maybe sign not valid"
        /// </summary>
        ERR_USER_CREATE_SIGN = 454,
        /// <summary>
        /// Код ошибки, соответствующий "455 – User already created" 
        /// </summary>
        ERR_USER_CREATE_EXISTS = 455,


        // коды из НОВОГО тела ErrorResponde

        /// <summary>
        /// Код ошибки, соответствующий "550 – Command already exists, incorrect command_id" 
        /// </summary>
        ERR_CMD_EXISTS = 550,
        /// <summary>
        /// Код ошибки, соответствующий необходимости пройти аутентификацию
        /// Авторизуемся
        /// Снова делаем запрос (равный тому, что инициировал 401 ошибку) 
        /// </summary>
        ERR_AUTH_REQUIRED = 551,
        /// <summary>
        /// Код ошибки, соответствующий неверному методу 
        /// </summary>
        ERR_INVALID_METHOD = 552,
        /// <summary>
        /// Код ошибки, соответствующий отсутствию параметра 
        /// </summary>
        ERR_NO_PARAM = 553,


        // ГИПЕР-КОДЫ ОШИБОК (GAME-SPECIFIC)

        /// <summary>
        /// Код ошибки, соответствующий "300 – Building destroyed" 
        /// </summary>
        ERR_BUILDING = 300,
        /// <summary>
        /// Код ошибки, соответствующий "301 – Quest not found" 
        /// </summary>
        ERR_QUEST_NOT_FOUND = 301,
        /// <summary>
        /// Код ошибки, соответствующий "302 – Notice not found" 
        /// </summary>
        ERR_NOTICE_NOT_FOUND = 302,
        /// <summary>
        /// Код ошибки, соответствующий "303 – User not found" 
        /// </summary>
        ERR_USER_NOT_FOUND = 303,
        /// <summary>
        /// Код ошибки, соответствующий "304 - OS is dead, Jim"
        /// </summary>
        ERR_OS = 304,
    }
}
