/*
 * Makes Id and RoleName required on ManagerRole in the Entity Framework model, and leaves the key
 * and column lengths to Code First conventions.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Manage.Model.Models;
namespace Manage.Data.Configuration
{
	public class ManagerRoleConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<ManagerRole>
	{

		public ManagerRoleConfiguration()
		{
			this.Property(g => g.Id).IsRequired();
			this.Property(g => g.RoleName).IsRequired();
			
		}
	}
}
