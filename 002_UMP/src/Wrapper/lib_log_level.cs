namespace UMP.Wrapper
{
    internal enum lib_log_level
    {
        /// <summary>
        /// There is no level 1; the values jump from 0 to 2.
        /// </summary>
        LIB_DEBUG = 0,
        /** Notice log level */
        LIB_NOTICE = 2,
        /** Warning log level */
        LIB_WARNING = 3,
        /** Error log level */
        LIB_ERROR = 4
    };
}
