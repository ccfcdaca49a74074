using System;
using System.Collections.Generic;
using System.Linq;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Lanvafen.Tests.WaterElectric
{
    [Collection("Program")]
    public class WaterElectricTests
    {
        private readonly ITestOutputHelper output;

        public WaterElectricTests(ProgramFixture program, ITestOutputHelper output)
        {
            this.output = output;
            ProgramFixture.Frames(() => ConfigHelper.Category?.DefaultGoods != null, 3000);
        }

        private static void NewPlan()
        {
            HousePlanHelper.Create();
            DataController.Instance.CheckInit(HousePlanHelper.PlanInfo.Id);
            var g = Singleton<DataGenerator>.Instance;
            var pts = new[] { new Vector2(0, 0), new Vector2(3, 0), new Vector2(6, 0), new Vector2(6, 4), new Vector2(3, 4), new Vector2(0, 4) };
            for (int i = 0; i < pts.Length; i++) g.AddWall(new MyVector2<Vector2>(pts[i], pts[(i + 1) % pts.Length]));
            g.AddWall(new MyVector2<Vector2>(new Vector2(3, 0), new Vector2(3, 4)));
            g.Generate();
            DoorwayManager.Instance.CreateDoorway("door1", DoorwayType.门洞, new Vector2(3, 2));
        }

        [Fact]
        public void Probe()
        {
            NewPlan();
            var plan = HousePlanHelper.Plan;
            output.WriteLine($"walls {plan.Walls.Count} rooms {plan.Rooms.Count} doors {plan.Doorways.Count}");
            foreach (var w in plan.Walls) output.WriteLine("wall " + w.Id + " " + (Vector2)plan.GetVertexData(w.StartId) + " " + (Vector2)plan.GetVertexData(w.EndId));
            foreach (var r in plan.Rooms) output.WriteLine("proom " + r.Id + " " + string.Join(" ", r.VertexIds.Select(v => (Vector2)plan.GetVertexData(v))) + " walls " + string.Join(",", (r.Walls ?? new List<Wall>()).Select(w => w.Id)));
            foreach (var d in plan.Doorways) output.WriteLine("door " + d.WallId + " " + (Vector2)d.Position + " type " + d.Type + " dist " + d.Distance);
            foreach (var r in HydropowerHelper.Rooms)
            {
                output.WriteLine("room " + r.Id + " " + r.Name);
                foreach (var w in r.Walls) output.WriteLine("  " + w + " fwd " + w.Forward + " holes " + string.Join(",", w.DoorHoles));
            }
        }
    }
}
