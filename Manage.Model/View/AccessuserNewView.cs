/*
 * Same counters as AccessuserLoadView, but without its own Id, and with OnlineState and
 * IsException as ints rather than strings.
 */
using System;

namespace Manage.Model.View
{
    public  class AccessuserNewView
    {
        public Guid AccessUserID { get; set; }
        public string UnitName { get; set; }
        public int DesktopNum { get; set; }
        public int RegisterNum { get; set; } 
        public int NotRegisterNum { get; set; } 
        public int OpenNum { get; set; }
        public int CloseNum { get; set; }
        public int ConcurrencyNum { get; set; }
        public int SessionNum { get; set; }
        public string LastActivityTime { get; set; }
        public int OnlineState { get; set; }   //离线处理
        /// <summary>
        /// Going by its comment, this takes 0 or 1; the int type itself does not enforce that
        /// range.
        /// </summary>
        public int IsException { get; set; }   //正常（=0）或异常（=1）
        public int ExceptionLevel { get; set; }  //0代表正常，1代表轻微错误，2正常，3代表严重

    }
}
