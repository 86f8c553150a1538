/*
 * Reduced per-access-user row with exception state, exception level, province and desktop count.
 */
using System;

namespace Manage.Model.View
{
    public class SimpleModel
    {
        public int IsException { get; set; }
        public int ExceptionLevel { get; set; }
        public string Province { get; set; }
        public int DesktopNum { get; set; }
        public Guid AccessUserID { get; set; }
    }
}
