/*
 * Configures how Entity Framework maps TaskInfo, with TaskID as the primary key and upper length
 * limits on several string columns, including the sender email address and password fields.
 */
using Manage.Model.Models;
using System.Data.Entity.ModelConfiguration;

namespace Manage.Data.Configuration
{
    /// <summary>
    /// 任务信息表配置
    /// </summary>
    public class TaskInfoConfiguration : EntityTypeConfiguration<TaskInfo>
    {
        public TaskInfoConfiguration()
        {
            HasKey(x => x.TaskID);
            Property(m => m.TaskType).HasMaxLength(50);
            Property(m => m.Email_From).HasMaxLength(100);
            Property(m => m.Email_Pwd).HasMaxLength(30);
            Property(m => m.TaskDes).HasMaxLength(500);

        }
    }
}
