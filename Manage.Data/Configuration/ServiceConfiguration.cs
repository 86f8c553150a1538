/*
 * Maps the Service entity for Entity Framework: the constructor runs when the model is built, sets
 * a two-part key and caps the lengths of its text columns.
 */
using Manage.Model.Models;
using System.Data.Entity.ModelConfiguration;

namespace Manage.Data.Configuration
{
    /// <summary>
    /// 服务器配置属性
    /// </summary>
    public class ServiceConfiguration: EntityTypeConfiguration<Service>
    {
        public ServiceConfiguration()
        {
            // The key is composite, so a Service row is identified by the pair of AccessUserID and
            // Uid, and the same Uid may repeat under different AccessUserID values.
            HasKey(m => new { AccessUserID = m.AccessUserID, Uid = m.Uid });
            Property(m => m.DNSName).HasMaxLength(255);
            Property(m => m.MachineName).HasMaxLength(50);
            Property(m => m.OSType).HasMaxLength(64);
            Property(m => m.OSVersion).HasMaxLength(64);
            Property(m => m.ServiceVersion).HasMaxLength(50);
            Property(m => m.DatabaseUserName).HasMaxLength(50);
            // IsUnicode(false) maps SID to a non-Unicode column of at most 186 characters.
            Property(m => m.SID).HasMaxLength(186).IsUnicode(false);
        }
    }
}
