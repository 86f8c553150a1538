/*
 * Configures the XenServerState entity for Entity Framework, keyed by uuid, with length limits on
 * its string columns and non-Unicode storage for IP and pwd.
 */
using Manage.Model.Models;
using System.Data.Entity.ModelConfiguration;

namespace Manage.Data.Configuration
{
    /// <summary>
    /// XenServer 状态表配置
    /// </summary>
    public class XenServerStateConfiguration : EntityTypeConfiguration<XenServerState>
    {
        public XenServerStateConfiguration()
        {
            // uuid alone is the key, so each state row must have a distinct uuid.
            HasKey(x => x.uuid);
            Property(m => m.IP).HasMaxLength(30).IsUnicode(false);
            Property(m => m.user).HasMaxLength(100);
            Property(m => m.pwd).HasMaxLength(50).IsUnicode(false);
            Property(m => m.cmdResult).HasMaxLength(500) ;
            Property(m => m.HostName).HasMaxLength(50);

        }
    }
}
