namespace Manage.Core.Common
{
    /// <summary>
    /// 日志类型
    /// </summary>
    public enum MsgType
    {
        Error
    }
}
