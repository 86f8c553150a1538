/*
 * Display data for one desktop group of an access user, filled by AutoMapper from
 * Model.Models.DesktopGroup by property name. Besides the group's settings and flags, it holds
 * five counts: DesktopNum, RegisterNum, NotRegisterNum, OpenNum and CloseNum.
 */
using System;
using System.Web;

namespace Manage.Web.ViewModels
{
    public class DesktopGroupViewForm
    {
        public Guid AccessUserID { get; set; }

        public int Uid { get; set; }
        public string Name { get; set; }

        public bool AutomaticPowerOnForAssigned { get; set; }
        public bool AutomaticPowerOnForAssignedDuringPeak { get; set; }
        public string _ConfigurationSlotUids { get; set; }
        public int DeliveryType { get; set; }
        public string DefaultDescription { get; set; }
        public int DesktopKind { get; set; }
        public bool Enabled { get; set; }
        public bool InMaintenanceMode { get; set; }
        public bool IsRemotePC { get; set; }
        public String PublishedName { get; set; }


        public int DesktopNum { get; set; }
        public int RegisterNum { get; set; }
        public int NotRegisterNum { get; set; }
        public int OpenNum { get; set; }
        public int CloseNum { get; set; }


    }
}
