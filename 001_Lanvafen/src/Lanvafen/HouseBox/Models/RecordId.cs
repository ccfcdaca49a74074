namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// Guid of a record the server has just created.
    /// </summary>
    public class RecordId
    {
        public string Guid { get; set; }
    }

    /// <summary>
    /// Guid of a plan-type asset package the server has just stored.
    /// </summary>
    public class PlanAsset
    {
        public string Guid { get; set; }
    }
}
