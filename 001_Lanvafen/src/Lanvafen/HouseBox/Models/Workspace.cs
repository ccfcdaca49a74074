using System.Collections.Generic;

namespace Lanvafen.HouseBox.Models
{
    /// <summary>
    /// A member space of the account: the personal one (Type 0) or a company's (Type >= 1, with
    /// CompanyId). Package names the purchased edition; ValidPeriod is the days left until
    /// ExpireTime (0 or less means expired). Features says which tools the package unlocks.
    /// </summary>
    public class Workspace
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }
        public string CompanyId { get; set; }
        public string Package { get; set; }
        public int ValidPeriod { get; set; }
        public string ExpireTime { get; set; }
        public StorageSpace Storage { get; set; }
        public List<FeaturePermission> Features { get; set; }
        public List<WorkspaceResource> Resources { get; set; }
    }

    /// <summary>
    /// One quota of a workspace's package (e.g. cloud space): AvailableAmount of TotalAmount, in Unit.
    /// </summary>
    public class WorkspaceResource
    {
        public string Name { get; set; }
        public string Alias { get; set; }
        public float AvailableAmount { get; set; }
        public float TotalAmount { get; set; }
        public string Unit { get; set; }
    }

    /// <summary>
    /// Cloud space of a workspace, all figures in Unit (e.g. "G").
    /// </summary>
    public class StorageSpace
    {
        public float Total { get; set; }
        public float Available { get; set; }
        public float PlanUsage { get; set; }
        public float AssetUsage { get; set; }
        public float ImageUsage { get; set; }
        public string Unit { get; set; }
    }

    /// <summary>
    /// One feature of a workspace's package; Alias matches FeaturePermission.permissionName of the
    /// local profile, and Tips is the upgrade hint shown while it is not available.
    /// </summary>
    public class FeaturePermission
    {
        public string Alias { get; set; }
        public string Name { get; set; }
        public bool Available { get; set; }
        public string Tips { get; set; }
    }
}
