/*
 * Load summary row per access user with desktop, registration, open, close, concurrency and
 * session counts. Unlike AccessuserView, it has its own Guid Id, and it keeps OnlineState and
 * IsException as strings.
 */
using System;

namespace Manage.Model.View
{
    public class AccessuserLoadView
    {
        public Guid Id { get; set; }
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
        public string OnlineState { get; set; }   //离线处理
        public string IsException { get; set; }   //正常（=0）或异常（=1）
        public int ExceptionLevel { get; set; }  //0代表正常，1代表轻微错误，2正常，3代表严重
    }
}
