/*
 * Two display shapes for access users, both filled by AutoMapper from Model.Models.Accessuser.
 * Neither carries the reporting password or the email settings that the form model holds.
 */
using System;
using System.Web;

namespace Manage.Web.ViewModels
{
    public class AccessuserViewModel
    {
        public Guid AccessUserID { get; set; }

        public string UnitName { get; set; }

        public string Address { get; set; }

        public string CustomName { get; set; }

        public string CustomPhone { get; set; }

        public string TechnicalPerson { get; set; }

        public string TechnicalPhone { get; set; }

        public string TechnicalEmail { get; set; }

        /// <summary>
        /// Only the login name is carried; this class has no password property.
        /// </summary>
        public string LoginUser { get; set; }


        public string Province { get; set; }
        public string VersionDes { get; set; }
    }

    /// <summary>
    /// Has the same fields as AccessuserViewModel, plus an Id and a ProvinceAddress string.
    /// </summary>
    public class AccessuserLoadViewModel
    {
        public System.Guid Id { get; set; }

        public string ProvinceAddress { get; set; }
        public Guid AccessUserID { get; set; }

        public string UnitName { get; set; }

        public string Address { get; set; }

        public string CustomName { get; set; }

        public string CustomPhone { get; set; }

        public string TechnicalPerson { get; set; }

        public string TechnicalPhone { get; set; }

        public string TechnicalEmail { get; set; }

        public string LoginUser { get; set; }


        public string Province { get; set; }
        public string VersionDes { get; set; }
    }
}
