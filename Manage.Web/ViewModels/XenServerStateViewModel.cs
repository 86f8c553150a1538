/*
 * The state of one host for an access user, mapped from Model.Models.XenServerState: identity,
 * address and user; Dom0 size, used amount and used percent as decimals; and an isAgent flag.
 */
using System;
using System.Web;

namespace Manage.Web.ViewModels
{
    public class XenServerStateViewModel
    {
        public Guid uuid { get; set; }
        public Guid AccessUserID { get; set; }
        public string HostName { get; set; }
        public string IP { get; set; }
        public string user { get; set; }
        public decimal Dom0_Size { get; set; }
        public decimal Dom0_Used { get; set; }
        public decimal Dom0_UsedPercent { get; set; }
        public bool isAgent { get; set; }
    }
}
