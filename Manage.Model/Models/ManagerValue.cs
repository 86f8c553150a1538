/*
 * Pairs a manager id with a navigation name and an action type string, under its own int Id.
 */
namespace Manage.Model.Models
{
    public class ManagerValue
    {
        public int Id { get; set; }
        public int ManagerId { get; set; }
        public string NavName { get; set; }
        public string ActionType { get; set; }
    }
}
