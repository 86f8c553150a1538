/*
 * Carries one name string and nothing else.
 */
using System.Web;

namespace Manage.Web.Models
{
    public class FieldTableModel
    {
        public string name { get; set; }
    }
}
