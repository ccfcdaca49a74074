/*
 * Walks a UI hierarchy and disables buttons whose mapped feature is not available in the current
 * user's workspace. InitFeaturePermission builds a dotted path from object names and uses the root
 * segment to pick a view from a profile asset. The asset is loaded once from Resources and kept in
 * a static field. Each child button's full path is matched against that view's points, and a match
 * whose feature is unavailable gets a FeaturePermissionBehaviour. Non-button children that have
 * children are searched recursively with the extended path.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeaturePermissionHelper : MonoBehaviour
{
    private static FeaturePermissionProfile featurePermissionProfile;
    public static void InitFeaturePermission(Transform trasform, string path = null)
    {
        if (featurePermissionProfile == null)
        {
            featurePermissionProfile = Resources.Load<FeaturePermissionProfile>("Configs/FeaturePermissionProfile");
        }
        // The path gains this object's name plus a dot, and a null path concatenates as empty.
        // Example: root "Main(Clone)" gives "Main.", its child "Bar" gives "Main.Bar.", so button
        // "Save" is matched as "Main.Bar.Save".
        string doulePath = path + trasform.name +".";
        doulePath = doulePath.Replace("(Clone)", string.Empty);

        FeaturePermissionView featurePermissionView = featurePermissionProfile.FeaturePermissionView.Find(c => c.viewName == doulePath.Split('.')[0]);
        if (featurePermissionView == null) return;

        foreach (Transform ts in trasform)
        {
            Button button = ts.GetComponent<Button>();
            if (button)
            {
                FeaturePermission fp = featurePermissionView.featurePermissions.Find(c => c.pointPath == doulePath + button.gameObject.name);
                if (fp != null)
                {
                    Lanvafen.HouseBox.Models.Workspace workspace = UserHelper.User.Workspaces.Find(c => c.Id == UserHelper.User.WorkspaceId);
                    // A missing workspace or feature leaves this button enabled and moves on to
                    // the next child.
                    if (workspace == null) continue;
                    Lanvafen.HouseBox.Models.FeaturePermission f = workspace.Features.Find(c => c.Alias == fp.permissionName);
                    if (f == null) continue;
                    // The existence check keeps repeated calls on the same hierarchy from adding a
                    // second behaviour.
                    if (!f.Available && button.gameObject.GetComponent<FeaturePermissionBehaviour>() == false)
                    {
                        // 权限不足
                        button.gameObject.AddComponent<FeaturePermissionBehaviour>();
                    }
                }
            }
            else
            {
                if (ts.childCount > 0)
                {
                    InitFeaturePermission(ts, doulePath);
                }
            }
        }
    }
}
