/*
 * Holds doorways, goods and lights so they can be removed from the house plan together and put
 * back later.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
public class DeleteDepend {
    public List<Doorway> doorways;
    public List<Goods> goods;
    public List<Lighting> lights;
    public DeleteDepend(){
        doorways = new List<Doorway>();
        goods = new List<Goods>();
        lights = new List<Lighting>();
    }
    public void Clear(){
        doorways.Clear();
        goods.Clear();
        lights.Clear();
    }
    //重新加入被删除物体
    public void AddToPlan(){
        for (int i = 0; i < doorways.Count; i++)
        {
            // Doorways are recreated through DoorwayManager, while goods and lights go back
            // through HousePlanHelper.
            Singleton<DoorwayManager>.Instance.CreateDoorway(doorways[i]);
        }
        for (int i = 0; i < goods.Count; i++)
        {
            HousePlanHelper.AddDecorateItem(goods[i]);
        }
        for (int i = 0; i < lights.Count; i++)
        {
            HousePlanHelper.WriteLighting(lights[i]);
        }
    }
    //删除物体
    public void RemoveFromPlan() {
        // addOperation is static, so every instance shares it; it reads false only while these
        // removals run and is set back to true afterward.
        addOperation = false;
        for (int i = 0; i < doorways.Count; i++)
        {
            Singleton<DoorwayManager>.Instance.DeleteDoorway(doorways[i]);
        }
        for (int i = 0; i < goods.Count; i++)
        {
            // Goods and lights are removed from the plan lists directly rather than through a
            // helper.
            HousePlanHelper.Plan.DecorateList.Remove(goods[i]);
        }
        for (int i = 0; i < lights.Count; i++)
        {
            HousePlanHelper.Plan.Lights.Remove(lights[i]);
        }
        addOperation = true;
    }
    public static bool addOperation = true;
}
