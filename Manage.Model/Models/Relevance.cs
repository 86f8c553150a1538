using System;

namespace Manage.Model.Models
{
    /// <summary>
    /// 关系: links FirstId to SecondId under Key; data-authority rows name the hidden row in DataId
    /// and the list in Description.
    /// </summary>
    public class Relevance : Entity
    {
        public Relevance()
        {
            OperateTime = DateTime.Now;
        }

        public string Description { get; set; }
        public string Key { get; set; }
        public int Status { get; set; }
        public DateTime OperateTime { get; set; }
        public string OperatorId { get; set; }
        public string FirstId { get; set; }
        public string SecondId { get; set; }
        public string DataId { get; set; }
    }
}
