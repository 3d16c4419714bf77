/*
 * Flag values, each a distinct bit, so levels combine with bitwise OR.
 */
namespace CalsaLio
{
	/// <summary>
    /// 日志记录器标识。
    /// </summary>
    [System.Flags]
    public enum GLogLevel
    {
        None=0,
        Info = 1,
        Warning = 1 << 1,
        Error = 1 << 2,
    }
}
