/*
 * Requires Id, Name and Title on the Navigation entity in the Entity Framework model. The key and
 * column lengths come from Code First conventions.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Manage.Model.Models;
namespace Manage.Data.Configuration
{
	public class NavigationConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<Navigation>
	{

		public NavigationConfiguration()
		{
			Property(g => g.Id).IsRequired();
			Property(g => g.Name).IsRequired();
			Property(g => g.Title).IsRequired();
		}
	}
}
