// Stand-in for the permission library's Infrastructure.CommonHelper (no registry serves the
// library): the number that ResourceItemController appends to an automatically made resource id.
using System;

namespace Infrastructure
{
    public static class CommonHelper
    {
        private static readonly Random random = new Random();

        /// <summary>A time stamp to the millisecond followed by a random number, e.g. 201901011230001234567.</summary>
        public static string CreateNo()
        {
            lock (random)
            {
                return DateTime.Now.ToString("yyyyMMddHHmmssfff") + random.Next(1000, 9999);
            }
        }
    }
}
