/*
 * Marks Id, RoleId, Username and Password on the Manager entity as required for Entity Framework.
 * No key is set here, so Code First conventions choose it.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Manage.Model.Models;
namespace Manage.Data.Configuration
{
	public class ManagerConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<Manager>
	{

		public ManagerConfiguration()
		{
			Property(g => g.Id).IsRequired();
			Property(g => g.RoleId).IsRequired();
			Property(g => g.Username).IsRequired();
			Property(g => g.Password).IsRequired();
		}
	}
}
