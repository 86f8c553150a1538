/*
 * Per-access-user status row with the same fields as AccessuserNewView, plus Province.
 */
using System;

namespace Manage.Model.View
{
    public class AccessuserView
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
        /// <summary>
        /// OnlineState and IsException are ints here, while AccessuserLoadView keeps them as
        /// strings, so copying between the two needs a conversion.
        /// </summary>
        public int OnlineState { get; set; }   //离线处理
        public int IsException { get; set; }   //正常（=0）或异常（=1）
        public int ExceptionLevel { get; set; }  //0代表正常，1代表轻微错误，2正常，3代表严重
        public string Province { get; set; }   //省份
    }
}
