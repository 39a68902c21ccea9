namespace BasePlate
{
    /// <summary>
    /// 图纸增加或者文件打开后的事件：EProject 发出，MForm 重建目录
    /// </summary>
    public delegate void AddDrawingEvent();

    /// <summary>
    /// 日志级别：DEBUG 只在程序目录有 DEBUG 文件时记录
    /// </summary>
    public enum ELogType
    {
        DEBUG,
        ERROR
    }
}
