/*
 * Maps the Machines entity to its table for Entity Framework Code First. It sets a two-part key of
 * AccessUserID and _Uid, and gives the string properties their column lengths, required flags and
 * Unicode settings. These settings take effect when the model is built. Changing a length or a
 * required flag therefore changes the expected schema and the validation EF applies on save.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Manage.Model.Models;
namespace Manage.Data.Configuration
{
	public class MachinesConfiguration:System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<Machines>
	{

		public MachinesConfiguration()
		{
			
			// Rows are identified by the pair, so the same _Uid can appear once for each
			// AccessUserID. The key columns follow the order of the anonymous type, with
			// AccessUserID first.
			HasKey(m=> new {m.AccessUserID,m._Uid});

			this.Property(m => m._MachineName).IsRequired().HasMaxLength(255); ;
			this.Property(m => m.AgentVersion).HasMaxLength(64);
			this.Property(m => m._CatalogName).IsRequired().HasMaxLength(64);
			this.Property(m => m._ControllerDNSName).HasMaxLength(255);
			this.Property(m => m.Description).HasMaxLength(512);
			this.Property(m => m.Name).HasMaxLength(64);
			this.Property(m => m._DNSName).IsRequired().HasMaxLength(255);
			this.Property(m => m.HostedMachineId).HasMaxLength(255);
			this.Property(m => m.HostedMachineName).HasMaxLength(512);
			this.Property(m => m.HostingServerName).HasMaxLength(512);
			// IsUnicode(false) stores these address columns as non-Unicode text capped at 50
			// characters. The other IP and address columns below use the same setting.
			this.Property(m => m.IPAddress).IsUnicode(false).HasMaxLength(50);
			this.Property(m => m._LastConnectionUser).HasMaxLength(255);
			this.Property(m => m.LastErrorReason).HasMaxLength(256);
			this.Property(m => m.OSType).HasMaxLength(64);
			this.Property(m => m.OSVersion).HasMaxLength(64);
			this.Property(m => m.EndpointAddress).IsUnicode(false).HasMaxLength(50);
			this.Property(m => m.EndpointName).HasMaxLength(255);
			this.Property(m => m.ClientVersion).HasMaxLength(64);
			this.Property(m => m.ConnectedViaHostName).HasMaxLength(255);
			this.Property(m => m.ConnectedViaIP).IsUnicode(false).HasMaxLength(50);
			this.Property(m => m.EndpointDeviceId).HasMaxLength(128);
			this.Property(m => m.EndpointHardwareId).HasMaxLength(128);
			this.Property(m => m.WIAddressHostName).HasMaxLength(255);
			this.Property(m => m.WIAddressIP).IsUnicode(false).HasMaxLength(50);
			this.Property(m => m.Protocol).HasMaxLength(50);
			this.Property(m => m._SessionUserName).HasMaxLength(255);
			this.Property(m => m._SessionUserSID).IsUnicode(false).HasMaxLength(186);
			this.Property(m => m._SID).IsUnicode(false).IsRequired().HasMaxLength(186);
			this.Property(m => m._UUID).IsRequired();
		}
	}
}
