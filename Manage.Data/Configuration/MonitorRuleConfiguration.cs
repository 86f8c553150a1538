/*
 * Configures MonitorRule for Entity Framework with Id as its key, stored as non-Unicode text of at
 * most 50 characters. Name is capped at 100 characters.
 */
using Manage.Model.Models;
using System.ComponentModel.DataAnnotations.Schema;
namespace Manage.Data.Configuration
{
	public class MonitorRuleConfiguration:System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<MonitorRule>
	{
		public MonitorRuleConfiguration()
		{
			HasKey(m => m.Id);
			this.Property(m => m.Id).IsUnicode(false).HasMaxLength(50);
			this.Property(m => m.Name).HasMaxLength(100);
		}
	}
}
