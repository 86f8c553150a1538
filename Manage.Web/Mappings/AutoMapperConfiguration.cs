/*
 * Registers every AutoMapper map in one static Mapper.Initialize call, which Bootstrapper.Run
 * makes at startup. Each map goes one way only, so both directions are listed where forms are
 * loaded from entities and saved back to them. Properties are matched by name, except for the two
 * members configured below.
 */
using AutoMapper;
using System.Web;

namespace Manage.Web.Mappings
{
    public class AutoMapperConfiguration
    {
        public static void Configure()
        {
            // Initialize replaces any earlier configuration, so all maps must stay inside this one
            // call.
            AutoMapper.Mapper.Initialize(x =>
            {
                x.CreateMap<ViewModels.NavigationFormModel, Model.Models.Navigation>();
                x.CreateMap<ViewModels.ManagerFormModel, Model.Models.Manager>();
                x.CreateMap<ViewModels.ManagerRoleFormModel, Model.Models.ManagerRole>();
                x.CreateMap<ViewModels.AccessuserFormModel, Model.Models.Accessuser>();

                x.CreateMap<Model.Models.Manager, ViewModels.ManagerFormModel>();
                x.CreateMap<Model.Models.Manager, ViewModels.ManagerViewModel>();
                x.CreateMap<Model.Models.ManagerRole, ViewModels.ManagerRoleViewModel>();
                x.CreateMap<Model.Models.ManagerRole, ViewModels.ManagerRoleFormModel>();
                x.CreateMap<Model.Models.Navigation, ViewModels.NavigationFormModel>();
                // LayerNum is parsed from the text Remark. A Remark of "3" gives LayerNum 3, and a
                // Remark that is not an integer makes the mapping throw.
                x.CreateMap<Model.Models.Navigation, ViewModels.NavigationViewModel>()
                    .ForMember(v => v.LayerNum, o => { o.MapFrom(q => int.Parse(q.Remark)); });

                x.CreateMap<Model.Models.ManagerLog, ViewModels.ManagerLogViewModel>();
                x.CreateMap<Model.Models.Accessuser, ViewModels.AccessuserViewModel>();
                x.CreateMap<Model.Models.Accessuser, ViewModels.AccessuserLoadViewModel>();
                x.CreateMap<Model.Models.Accessuser, ViewModels.AccessuserFormModel>();
                // A missing LastConnectionTime becomes an empty string; otherwise it becomes
                // 24-hour yyyy-MM-dd HH:mm:ss text.
                x.CreateMap<Model.Models.Machines, ViewModels.MachinesViewModel>()
                    .ForMember(v => v.LastConnectionTime, mo => mo.MapFrom(m => m.LastConnectionTime.HasValue?m.LastConnectionTime.Value.ToString("yyyy-MM-dd HH:mm:ss"):""));
                x.CreateMap<Model.Models.DesktopGroup, ViewModels.DesktopGroupViewForm>();


                x.CreateMap<ViewModels.AccessuserTaskFormModel, Model.Models.AccessuserTask>();
                x.CreateMap<Model.Models.AccessuserTask, ViewModels.AccessuserTaskFormModel>();

                x.CreateMap<Model.Models.XenServerState, ViewModels.XenServerStateViewModel>();
                // MonitorRule and AccessuserRule are mapped in one direction only.
                x.CreateMap<ViewModels.MonitorRuleFormModel, Model.Models.MonitorRule>(); 
                x.CreateMap<Model.Models.AccessuserRule, ViewModels.AccessuserRuleFormModel>();
            });
        }
    }
}
