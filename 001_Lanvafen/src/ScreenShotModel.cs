/*
 * Places a display booth around a model being photographed, choosing the booth by item type, and
 * later tints or destroys it. SetScaneModel loads the booth prefab from Resources on first use,
 * activates it, positions it relative to the model and records it in curSelectScene.
 * DestoryScaneModel destroys that booth and clears all three references, so the next call
 * instantiates fresh copies. SetSceneModelColor recolors whatever curSelectScene holds, so it
 * needs a prior SetScaneModel call.
 */
using System;
using UnityEngine;

public class ScreenShotModel : Singleton<ScreenShotModel>
{
    public GameObject HouseBox_Booth1;//家具
    public GameObject HouseBox_Booth2;//墙饰
    public GameObject HouseBox_Booth3;//顶饰
    /// <summary>
    /// The booth most recently placed; it is the one DestoryScaneModel destroys and
    /// SetSceneModelColor tints.
    /// </summary>
    public GameObject curSelectScene;

    public void SetScaneModel(ItemType itemType, GameObject model, float angle)
    {
        switch (itemType)
        {
            case ItemType.im_jiaju:
                if (HouseBox_Booth1 == null)
                {
                    HouseBox_Booth1 = GameObject.Instantiate(Resources.Load<GameObject>("Moddle Display/HouseBox_Booth1"));
                }
                HouseBox_Booth1.SetActive(true);
                // The furniture booth sits at a fixed local height of 1.1 (0.9 + 0.2), whatever
                // the model's size.
                HouseBox_Booth1.transform.localPosition = new Vector3(0, 0.900f+0.2f, 0);
                curSelectScene = HouseBox_Booth1;
                break;
            case ItemType.im_walldecor:
                if (HouseBox_Booth2 == null)
                {
                    HouseBox_Booth2 = GameObject.Instantiate(Resources.Load<GameObject>("Moddle Display/HouseBox_Booth2"));
                }
                HouseBox_Booth2.SetActive(true);

                // dis is half the booth's depth minus half the model's extent along the facing
                // axis, so the booth is pushed back to align with the model.
                var box2_bounds = CombineMeshes.GetBounds(HouseBox_Booth2);
                var box1_bounds = CombineMeshes.GetBounds(model);
                float dis;
                // angle must equal exactly 180, 0, 90 or -90; any other value leaves the booth's
                // rotation and position unchanged. Example: booth 4 deep, model 0.5 deep at z = -3
                // with angle 180 gives dis = 2 - 0.25 = 1.75 and booth z = 1.75 - 3 = -1.25.
                if (angle.Equals(180f))
                {
                    dis = box2_bounds.size.z / 2 - box1_bounds.size.z / 2;
                    HouseBox_Booth2.transform.localEulerAngles = new Vector3(0, 0, 0);
                    HouseBox_Booth2.transform.localPosition = new Vector3(0, 0, dis - Mathf.Abs(model.transform.position.z));
                }
                else if (angle.Equals(0f))
                {
                    dis = box2_bounds.size.z / 2 - box1_bounds.size.z / 2;
                    HouseBox_Booth2.transform.localEulerAngles = new Vector3(0, 180, 0);
                    HouseBox_Booth2.transform.localPosition = new Vector3(0, 0, Mathf.Abs(model.transform.position.z) - dis);
                }
                else if (angle.Equals(90f))
                {
                    // At 90 and -90, the model's x extent is compared with the booth's z depth,
                    // and the booth is turned and shifted along x instead of z.
                    dis = box2_bounds.size.z / 2 - box1_bounds.size.x / 2;
                    HouseBox_Booth2.transform.localEulerAngles = new Vector3(0, -90, 0);
                    HouseBox_Booth2.transform.localPosition = new Vector3(Mathf.Abs(model.transform.position.x) - dis, 0, 0);
                }
                else if (angle.Equals(-90f))
                {
                    dis = box2_bounds.size.z / 2 - box1_bounds.size.x / 2;
                    HouseBox_Booth2.transform.localEulerAngles = new Vector3(0, 90, 0);
                    HouseBox_Booth2.transform.localPosition = new Vector3(dis - Mathf.Abs(model.transform.position.x), 0, 0);
                }
                curSelectScene = HouseBox_Booth2;
                break;
            case ItemType.im_ceiling:
                if (HouseBox_Booth3 == null)
                {
                    HouseBox_Booth3 = GameObject.Instantiate(Resources.Load<GameObject>("Moddle Display/HouseBox_Booth3"));
                }
                HouseBox_Booth3.SetActive(true);
                // These reuse the variables declared in the wall case, because all sections of a
                // C# switch share one scope.
                box2_bounds = CombineMeshes.GetBounds(HouseBox_Booth3);
                box1_bounds = CombineMeshes.GetBounds(model);

                // Stacks the booth above the model: half the model height plus half the booth
                // height plus the model's local y. Example: model 2 high, booth 1 high, model y
                // 0.5 gives 1 + 0.5 + 0.5 = 2.
                HouseBox_Booth3.transform.localPosition = new Vector3(0, box1_bounds.size.y / 2 + box2_bounds.size.y / 2 + model.transform.localPosition.y, 0);
                // The ceiling booth is also published as UploadModelManager's current scene.
                UploadModelManager.Instance.curSelectScene = HouseBox_Booth3;
                curSelectScene = HouseBox_Booth3;
                break;
        }
    }

    public void DestoryScaneModel()
    {

        // Only the current booth is destroyed. Clearing all three fields makes the next
        // SetScaneModel instantiate new booths.
        GameObject.Destroy(curSelectScene);
        curSelectScene = null;
        HouseBox_Booth1 = null;
        HouseBox_Booth2 = null;
        HouseBox_Booth3 = null;
    }
    public void SetSceneModelColor(Color color, Color color2, Color color3)
    {
        // Matches Unity's default clone name, so the wall booth is recognised only if it was
        // instantiated from the prefab and not renamed.
        var name = curSelectScene.name;
        if (name == "HouseBox_Booth2(Clone)")
        {
            var meshRenderers = curSelectScene.GetComponentsInChildren<MeshRenderer>();
            foreach (var item in meshRenderers)
            {
                // .material gives this renderer's own material instance, whose name ends in "
                // (Instance)". Stripping that suffix lets the name match the cases below.
                var material = item.material;
                var tempName = material.name.Replace(" (Instance)", string.Empty);
                // Each listed material takes one of the three colors; any other material keeps its
                // color.
                switch (tempName)
                {
                    case "11_12_1_d":
                        material.SetColor("_Color", color);
                        break;
                    case "4_2_8_d":
                        material.SetColor("_Color", color2);
                        break;
                    case "9_3_9_d_white":
                        material.SetColor("_Color", color3);
                        break;
                }
            }
            return;
        }
        // Other booths get only color3, and only on the first MeshRenderer found in their
        // hierarchy.
        var renderer = curSelectScene.GetComponentInChildren<MeshRenderer>();
        var material2 = renderer.material;
        material2.SetColor("_Color", color3);
    }
}
