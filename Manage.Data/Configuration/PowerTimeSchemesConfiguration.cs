/*
 * Maps PowerTimeSchemes with a composite key of AccessUserID and Uid, so a Uid is unique only
 * within one AccessUserID. Name and DisplayName are both required and hold up to 255 characters
 * each.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Manage.Model.Models;
namespace Manage.Data.Configuration
{
	public class PowerTimeSchemesConfiguration:System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<PowerTimeSchemes>
	{

		public PowerTimeSchemesConfiguration()
		{
			HasKey(m => new { m.AccessUserID, m.Uid });
			this.Property(m => m.Name).IsRequired().HasMaxLength(255);
			this.Property(m => m.DisplayName).IsRequired().HasMaxLength(255);
		}
	}
}
