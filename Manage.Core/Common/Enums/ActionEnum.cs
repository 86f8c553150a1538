namespace Manage.Core.Common.Enums
{
    /// <summary>
    /// 操作类型，ToString() 作为日志的 ActionType
    /// </summary>
    public enum ActionEnum
    {
        Add,
        Update,
        Delete,
        新增,
        删除
    }
}
