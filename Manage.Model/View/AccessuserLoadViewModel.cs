/*
 * Display model for one access user: the contact, technical and login fields of Accessuser plus a
 * separate Id and a ProvinceAddress. It leaves out LoginPass, the mail settings and the counters.
 */
using System;

namespace Manage.Model.View
{
    public class AccessuserLoadViewModel
    {
        public Guid Id { get; set; }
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
