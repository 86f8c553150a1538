/*
 * Plain property bag for one power time scheme record, with no logic, validation or defaults
 * beyond the language's own.
 */
using System;

namespace Manage.Model.Models
{
    public class PowerTimeSchemes
    {
        public Guid AccessUserID { get; set; }

        public int Uid { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public int DesktopGroupUid { get; set; }

        public int Days { get; set; }

        public int PeakHours { get; set; }

        /// <summary>
        /// Nullable, so the flag can be left unset rather than true or false.
        /// </summary>
        public bool? ValuesArePercentages { get; set; }

        public string PoolSizes { get; set; }
    }
}
