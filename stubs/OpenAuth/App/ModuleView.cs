// Stand-in for the permission library's OpenAuth.App.ModuleView (no registry serves the library):
// a module of the signed-in user with the elements (buttons) of it that the user may use.
using System.Collections.Generic;
using Manage.Model.Models;

namespace OpenAuth.App
{
    public class ModuleView
    {
        public string Id { get; set; }
        public string CascadeId { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public string Code { get; set; }
        public int SortNo { get; set; }
        public string ParentId { get; set; }
        /// <summary>The menu icon.</summary>
        public string IconName { get; set; }

        public List<ModuleElement> Elements { get; set; }

        public ModuleView()
        {
            Elements = new List<ModuleElement>();
        }

        public static implicit operator ModuleView(Module module)
        {
            return new ModuleView
            {
                Id = module.Id,
                CascadeId = module.CascadeId,
                Name = module.Name,
                Url = module.Url,
                Code = module.Code,
                SortNo = module.SortNo,
                ParentId = module.ParentId,
                IconName = module.IconName
            };
        }
    }
}
