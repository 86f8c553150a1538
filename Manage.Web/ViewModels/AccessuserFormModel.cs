/*
 * Form data for adding or editing an access user: unit, address, contact and technical contact
 * details, the reporting login, email settings and limits. AutoMapperConfiguration maps it to and
 * from Model.Models.Accessuser by matching property names. The Display names supply the form
 * labels.
 */
using System;
using System.Web;

namespace Manage.Web.ViewModels
{
    public class AccessuserFormModel
    {
        /// <summary>
        /// A new instance reports "Add" until binding or code assigns another value.
        /// </summary>
        public string Action { get; set; } = "Add";

        [System.ComponentModel.DataAnnotations.Display(Name = "用户ID")]
        public Guid AccessUserID { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "单位名称")]
        public string UnitName { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "所在地")]
        public string Address { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "负责人姓名")]
        public string CustomName { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "负责人电话")]
        public string CustomPhone { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "技术负责人")]
        public string TechnicalPerson { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "技术负责人电话")]
        public string TechnicalPhone { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "技术负责Email")]
        public string TechnicalEmail { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "上报用户名")]
        public string LoginUser { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "上报密码")]
        public string LoginPass { get; set; }

        /// <summary>
        /// ReLoginPass only holds the confirmation entry; nothing in this class compares it with
        /// LoginPass.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "确认上报密码")]
        public string ReLoginPass { get; set; }

        /// <summary>
        /// These fields have no Display name, so their labels fall back to the property names.
        /// </summary>
        public string Province { get; set; }

        public int ConcurrencyNum { get; set; }
        public bool Actived { get; set; }
        public string Email_From { get; set; }
        public string Email_Pwd { get; set; }
        public string Email_Tos { get; set; }
        public string TechnicalPersonId { get; set; }
        public string ResourceId { get; set; }
    }
}
