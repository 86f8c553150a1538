/*
 * Holds overall counts of units, desktops, registered and unregistered desktops, and open quota;
 * it computes nothing itself.
 */
namespace Manage.Model.View
{
    public  class AccessuserStatistics    //单位概况统计
    {
        public int UnitNum { get; set; }  //单位数量
        public int DesktopNum { get; set; }  //桌面数量
        public int RegisterNum { get; set; }   //在线数量
        public int NotRegisterNum { get; set; }  //离线桌面数量 
        public int OpenNum { get; set; }  //开放额度
    }
}
