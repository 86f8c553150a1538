/*
 * Builds small test rows the way the collectors write them. Unit adds an access user and returns
 * its Guid, and Group hangs a desktop group, its detection summary and its machines under that
 * unit. Both only add to the context, so the caller must call SaveChanges.
 */
using System;
using System.Data.Entity;
using Manage.Model.Models;

namespace Manage.Tests
{
    /// <summary>
    /// Units, desktop groups, machines and detection rows as the collectors write them, small.
    /// </summary>
    internal static class Units
    {
        static readonly Random random = new Random();

        public static int NewUid()
        {
            // Random isn't built for concurrent calls, so they are serialised. Ids run from 100000
            // up to int.MaxValue − 1.
            lock (random) return random.Next(100000, int.MaxValue);
        }

        public static Guid Unit(DbContext db, string name, string province, DateTime? last, int concurrency, string tech = null, string resource = null, bool actived = true)
        {
            var id = Guid.NewGuid();
            db.Set<Accessuser>().Add(new Accessuser { AccessUserID = id, UnitName = name, Province = province, LastActivityTime = last, ConcurrencyNum = concurrency, Actived = actived, TechnicalPersonId = tech, ResourceId = resource });
            return id;
        }

        /// <summary>A desktop group with its detection row and one machine per power state (the first regist of them registered).</summary>
        public static int Group(DbContext db, Guid unit, string name, int regist, int unregist, int session, int level, int[] power, string desc = null)
        {
            // This one uid links the group, its detection row and every machine below.
            int uid = NewUid();
            db.Set<DesktopGroup>().Add(new DesktopGroup { AccessUserID = unit, Uid = uid, Name = name, PublishedName = name, DefaultDescription = desc, UUID = Guid.NewGuid() });
            // The total is the machine count, and power faults are whatever remains after the
            // registered and unregistered counts: five machines with two registered and one
            // unregistered leave two faults.
            db.Set<DetectionStateInfo>().Add(new DetectionStateInfo { AccessUserID = unit, DesktopGroupUid = uid, DesktopName = name, DetectionDate = DateTime.Now, CountsOfTotal = power.Length, CountsOfregist = regist, CountsOfUnregist = unregist, CountsOfSession = session, CountsOfPowerFault = power.Length - regist - unregist, abnormalLevel = level, Description1 = "d1-" + name, Description2 = "d2-" + name });
            for (int i = 0; i < power.Length; i++)
            {
                string m = name + "-pc" + i;
                // The first regist machines get registration state 2 and the rest get 0. Session
                // users count down, so three machines get u3, u2 and u1.
                db.Set<Machines>().Add(new Machines { AccessUserID = unit, _Uid = NewUid(), _MachineName = m, HostedMachineName = m, _CatalogName = "cat", _DNSName = m, _SID = "S-" + i, DesktopGroupUid = uid, PowerState = power[i], RegistrationState = i < regist ? 2 : 0, _SessionUserName = "u" + (power.Length - i), _UUID = Guid.NewGuid(), _DesktopGroupUUID = Guid.NewGuid(), SessionKey = Guid.NewGuid() });
            }
            return uid;
        }
    }
}
