/*
 * Plain data shapes with no logic: an id and name pair, a name with notes, per-area counts of
 * schools, hosts, scenes and terminals, and a project total alongside slight, medium and bad
 * counts.
 */
using System.Web;

namespace Manage.Web.Models
{   
    public class DataAuthorityModel
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    public class MonitorCenterListModel
    {
        public string name { get; set; }
        public string notes { get; set; }
    }

    public class StaticsByAreaModel
    {
        public int SchoolNumber { get; set; }
        public int HostNumber { get; set; }
        public int SceneNumber { get; set; }
        public int TerminalNumber { get; set; }
    }

    public class GetProjectTotalByLevelModel
    {
        public int ProjectTotalNumber { get; set; }
        public int SlightNumber { get; set; }
        public int MediumNumber { get; set; }
        public int BADNumber { get; set; }
    }
}
