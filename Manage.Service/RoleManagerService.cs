/*
 * Manages roles and their links to organizations, working only through the injected repositories.
 * AddOrUpdate turns a posted JSON object into a Role and rewrites its "RoleOrg" relevance rows.
 * The read methods return anonymous, JSON-friendly shapes in which each role carries its
 * organizations as comma-joined names and ids. Each write finishes with a single
 * unitOfWork.Commit(), so the role row and its relevance rows are saved together.
 */
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Manage.Service
{
    public class RoleManagerService : IRoleManagerService
    {
        private readonly IUnitOfWork unitOfWork;
        private readonly IRelevanceRepository relRepository;
        private readonly IOrgRepository orgRepository;
        private readonly IRoleRepository roleRepository;

        private readonly IAuthoriseFactory authoriseFactory;

        public RoleManagerService(IUnitOfWork unitOfWork
            , IRelevanceRepository relRepository
            , IOrgRepository orgRepository
            , IRoleRepository roleRepository
            , IAuthoriseFactory authoriseFactory)
        {
            this.unitOfWork = unitOfWork;
            this.relRepository = relRepository;
            this.orgRepository = orgRepository;
            this.roleRepository = roleRepository;

            this.authoriseFactory = authoriseFactory;
        }

        public void AddOrUpdate(JObject obj)
        {
            Role model = obj.ToObject<Role>();
            // The "OrganizationIds" key must be present. It holds comma-separated ids, so "a,b"
            // becomes ["a","b"].
            string[] orgIds = obj["OrganizationIds"].ToString().Split(',');
            // An empty Id marks a new role; any other Id is treated as an update of an existing
            // row.
            if (model.Id == string.Empty)
            {
                model.CreateTime = DateTime.Now;
                roleRepository.Add(model);

                // ToLookup runs at once and groups every org id under the single key model.Id, as
                // read after Add. For "a,b" that is one group holding a and b.
                relRepository.AddRelevance("RoleOrg", orgIds.ToLookup(u => model.Id));
            }
            else
            {
                // The old "RoleOrg" rows for this role are removed before the new set is added, so
                // the links are replaced rather than merged.
                relRepository.DeleteBy("RoleOrg", new string[] { model.Id });
                relRepository.AddRelevance("RoleOrg", orgIds.ToLookup(u => model.Id));
                roleRepository.Update(model);
            }
            // One commit covers the role and its relevance changes.
            unitOfWork.Commit();
        }

        public void Delete(string id)
        {
            roleRepository.Delete(id);
            unitOfWork.Commit();
        }

        public object Load(string orgId, int pageIndex, int pageSize)
        {
            // Page numbers start at 1; zero or negative values are clamped to the first page.
            if (pageIndex < 1) pageIndex = 1;

            // The unfiltered total and page are computed first and are replaced below when an org
            // is given.
            int cnt = roleRepository.GetAll().Count();
            IEnumerable<Role> results = roleRepository.LoadRoles(pageIndex, pageSize);

            if (orgId != string.Empty)
            {
                // GetSubOrgs supplies the id set that both the page query and the count use, so
                // the two stay consistent.
                string[] orgids = orgRepository.GetSubOrgs(orgId).Select(u => u.Id).ToArray();

                results = roleRepository.LoadInOrgs(pageIndex, pageSize, orgids);
                cnt = roleRepository.GetRoleCntInOrgs(orgids);
            }

            if (results.Any())
            {
                // Select is deferred, so the two LoadByRole calls per role run only when the
                // caller enumerates Data.
                IEnumerable<dynamic> roles = results.Select(u => new
                {
                    Id = u.Id,
                    Name = u.Name,
                    TypeName = u.TypeName,
                    TypeId = u.TypeId,
                    Status = u.Status,
                    CreateId = u.CreateId,
                    CreateTime = u.CreateTime,
                    OrgName = string.Join(",", orgRepository.LoadByRole(u.Id).Select(_u => _u.Name).ToList()),
                    OrgId = string.Join(",", orgRepository.LoadByRole(u.Id).Select(_u => _u.Id).ToList())
                });
                // PageCount rounds up. For example, 45 roles at pageSize 20 gives ceil(2.25) = 3.
                return new
                {
                    TotalCount = cnt,
                    PageCount = (int)Math.Ceiling((double)cnt / pageSize),
                    Data = roles,
                    PageIndex = pageIndex
                };
            }
            else
            {
                // An empty result has no Data property, so callers must not expect it.
                return new
                {
                    TotalCount = 0,
                    PageCount = 0,
                    PageIndex = pageIndex
                };
            }
        }

        public object LoadAll()
        {
            int pageIndex = 1;
            int pageSize = 30;
            // Returns only the first 30 roles from LoadRoles. ToList forces the per-role org
            // lookups to run here.
            return roleRepository.LoadRoles(pageIndex, pageSize).Select(u => new
            {
                Id = u.Id,
                Name = u.Name,
                TypeName = u.TypeName,
                TypeId = u.TypeId,
                Status = u.Status,
                CreateId = u.CreateId,
                CreateTime = u.CreateTime,
                OrgName = string.Join(",", orgRepository.LoadByRole(u.Id).Select(_u => _u.Name).ToList()),
                OrgId = string.Join(",", orgRepository.LoadByRole(u.Id).Select(_u => _u.Id).ToList())
            }).ToList<dynamic>();

        }

        public List<Role> LoadForUser(string userId)
        {
            return roleRepository.LoadForUser(userId).ToList();
        }

        /// <summary>
        /// Lists every role in the org subtree and marks each one that the user already holds with
        /// IsSelected.
        /// </summary>
        public List<object> LoadForOrgAndUser(string orgId, string userId)
        {
            List<Role> userroles = LoadForUser(userId);
            string[] orgids = orgRepository.GetSubOrgs(orgId).Select(u => u.Id).ToArray();

            IEnumerable<Role> results = roleRepository.LoadInOrgs(orgids);

            if (results.Any())
            {
                return results.Select(u => new
                {
                    Id = u.Id,
                    Name = u.Name,
                    TypeName = u.TypeName,
                    TypeId = u.TypeId,
                    Status = u.Status,
                    CreateId = u.CreateId,
                    CreateTime = u.CreateTime,
                    IsSelected = userroles.Any(_u => _u.Id == u.Id),
                    OrgName = string.Join(",", orgRepository.LoadByRole(u.Id).Select(_u => _u.Name).ToList()),
                    OrgId = string.Join(",", orgRepository.LoadByRole(u.Id).Select(_u => _u.Id).ToList())
                }).ToList<dynamic>();
            }
            else
            {
                // When nothing matches, the method returns an empty list rather than null.
                return new List<object>();
            }
        }

        public List<string> GetUsersInRole(string roleName)
        {
            // Looks the role up by Name, not by Id.
            Role role = roleRepository.Get(u => u.Name == roleName);
            // A null result means no such role, while an empty list means the role exists but has
            // no users.
            if (role == null) return null;

            // In "UserRole" rows, SecondId holds the role id and FirstId holds the user id.
            return relRepository.GetMany(u => u.Key == "UserRole" && u.SecondId == role.Id).Select(u => u.FirstId).ToList();
        }

        public int GetRoleCntInOrg(string orgId)
        {
            // An empty orgId counts every role.
            if (orgId == string.Empty) return roleRepository.GetAll().Count();
            // Counts roles in this one org only, not its sub-orgs, unlike Load.
            return roleRepository.GetRoleCntInOrgs(new string[] { orgId });
        }

        public Role Get(string id)
        {
            // Never returns null; when no role has the id, a blank Role is returned.
            return roleRepository.Get(u => u.Id == id) ?? new Role();
        }
    }
}
