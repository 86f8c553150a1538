/*
 * Desktop group status row for display, keyed by Uid without an access user id. It carries counts,
 * the maintenance flag, a last activity string and a description.
 */
namespace Manage.Model.View
{
    public class UserDesktopGroupView
    {
        public int Uid { get; set; }
        public string Name { get; set; }
        public int DesktopNum { get; set; }
        public int RegisterNum { get; set; }
        public int NotRegisterNum { get; set; }
        public int OpenNum { get; set; }
        public bool InMaintenanceMode { get; set; }
        public int SessionNum { get; set; }
        public int CloseNum { get; set; }
        public string LastActivityTime { get; set; }
        public int IsException { get; set; }   //正常（=0）或异常（=1）
        public string Description { get; set; }
        /// <summary>
        /// Same name and type as the maintenance counter in DetectionStateInfo, so it can be copied
        /// across directly.
        /// </summary>
        public int CountsOfInMaintenMode { get; set; }
    }
}
