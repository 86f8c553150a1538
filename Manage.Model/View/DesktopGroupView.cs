/*
 * Desktop group row for display. It combines DesktopGroup identity fields (Uid, Name, the
 * maintenance flag, delivery type and kind) with the owning unit name and counts of desktops,
 * sessions, applications, and registered and unregistered machines.
 */
using System;

namespace Manage.Model.View
{
   public class DesktopGroupView
    {   
        public Guid AccessUserID { get; set; }
        public string UnitName { get; set; }
        public int Uid { get; set; }
        public string Name { get; set; } 
        public bool InMaintenanceMode { get; set; }
        public int DeliveryType { get; set; }
        public int DesktopKind { get; set; }
        public int DesktopNum { get; set; }
        public int UseSessionNum { get; set; }
        public int AppNum { get; set; }
        public int RegisterNum { get; set; }
        public int NotRegisterNum { get; set; }
    }
}
