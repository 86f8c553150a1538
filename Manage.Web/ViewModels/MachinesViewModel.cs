/*
 * One machine's row for display, filled by AutoMapper from Model.Models.Machines: desktop group
 * and catalog ids and names, host name, maintenance flag, power and registration states, session
 * count and last connection details.
 */
using System.Web;

namespace Manage.Web.ViewModels
{
    public class MachinesViewModel
    {

        public int _Uid
        {
            get;
            set;
        }

        public int DesktopGroupUid
        {
            get;
            set;
        }

        public string HostedMachineName
        {
            get;
            set;
        }

        public string _CatalogName
        {
            get;
            set;
        }

        public int CatalogUid
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }



        public bool InMaintenanceMode
        {
            get;
            set;
        }

        /// <summary>
        /// This is a string, not a date: AutoMapper writes 24-hour yyyy-MM-dd HH:mm:ss text, or an
        /// empty string when the source has no value.
        /// </summary>
        public string LastConnectionTime
        {
            get;
            set;
        }

        public string _LastConnectionUser
        {
            get;
            set;
        }

        public int PowerState
        {
            get;
            set;
        }

        public int RegistrationState
        {
            get;
            set;
        }


        public int _SessionCount
        {
            get;
            set;
        }

        public string _SessionUserName
        {
            get;
            set;
        }
    }
}
