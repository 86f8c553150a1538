namespace Manage.Model.Models
{
    /// <summary>
    /// Alert thresholds; times are in minutes according to the field notes.
    /// </summary>
    public class MonitorRule
    {
        public string Id { get; set; }
        public string Name { get; set; }//规则名称
        public int DBCheckPer { get; set; } //数据检测间隔: 分钟
        public int DBCheckDelay { get; set; } //数据延时检测范围: 分钟
        public int DM0Used { get; set; } //Dom0 个数 
        public int VMRigisterChaYi { get; set; } //VM注册异常与数量差异: 台
        /// <summary>
        /// Three alert tiers, each with its own threshold and email switch.
        /// </summary>
        public int VMBad { get; set; } //VM个数 预警阀值（差）
        public int VMMedium { get; set; } //VM个数 预警阀值（中）
        public int VMSlight { get; set; } //VM个数 预警阀值（轻）
        public bool VMEmailBad { get; set; } //VM个数 邮件提醒（差）
        public bool VMEmailMedium { get; set; } //VM个数 邮件提醒（中）
        public bool VMEmailSlight { get; set; } //VM个数 邮件提醒（轻）
        /// <summary>
        /// Nullable, so an unset CPU, memory, disk or desktop rule differs from a zero threshold.
        /// </summary>
        public int? CpuUse { get; set; } //CPU使用率
        public int? CpuTime { get; set; } //持续时间
        public int? MemorySize { get; set; }
        public int? MemoryTime { get; set; }
        public int? DiskSize { get; set; }
        public int? DiskTime { get; set; }
        public int? DesktopTime { get; set; } //桌面状态检测时间
    }
}
