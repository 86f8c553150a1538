/*
 * Pairs one dataId with the list of ids in SecondIdlist.
 */
using System.Collections.Generic;
using System.Web;

namespace Manage.Web.Models
{
    public class LoadAuthorizedByRowModel
    {
        public string dataId { get; set; }
        public List<string> SecondIdlist { get; set; }
    }
}
