using System.Collections.Generic;
using System.Linq;
using Lanvafen.HouseBox.Models;
using Lanvafen.Tests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.CAD
{
    /// <summary>
    /// The custom outline editor (CustonDrawLineView + CustonDrawLineController + CustonDrawLineManager,
    /// one BezerCurveController per vertex), opened as CADPreviewController opens it: ShowUI, Init, ReadData.
    /// </summary>
    [Collection("Program")]
    public class CustomOutlineTests
    {
        public CustomOutlineTests(ProgramFixture program)
        {
            // The editor is a tool of an open plan.
            if (HousePlanHelper.PlanInfo == null)
            {
                HousePlanHelper.Create();
            }
            DataController.Instance.CheckInit(HousePlanHelper.PlanInfo.Id);
        }

        [Fact]
        public void TypedLengthGivesTheSegmentThatLength()
        {
            UIManager ui = Singleton<UIManager>.Instance;
            ui.ShowUI(UIType.CustonDrawLineView);
            var view = (CustonDrawLineView)ui.GetController(UIType.CustonDrawLineView).View;
            try
            {
                RectTransform canvas = view.canvas.GetComponent<RectTransform>();
                CustonDrawLineManager.Instance.Init(CustonDrawLineManager.OpenType.create, canvas, "area", new List<IVector2>());
                // A 600 x 400 outline in UI units (1000 a metre); vertex 0 to 1 is the ceiling line on top.
                var outline = new LoftingTempletCuston { Id = GUIDUtility.GUID, Type = 999, PolyMesh = new PolyMesh() };
                outline.PolyMesh.Tangents = new List<IVector4>
                {
                    new Vector4(-300, 200, 0, 0), new Vector4(300, 200, 0, 0), new Vector4(300, -200, 0, 0), new Vector4(-300, -200, 0, 0)
                };
                CustonDrawLineManager.Instance.ReadData(outline);

                // One widget group per vertex, in drawing order: its handle and the length field of its edge.
                Transform[] vertices = Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild).Where(t => t.name == "BezerCurve").ToArray();
                Assert.Equal(4, vertices.Length);
                Vector2 Handle(int i) => vertices[i].Find("Controller").GetComponent<RectTransform>().anchoredPosition;
                InputField bottom = vertices[2].Find("LengthInput").GetComponent<InputField>();
                Assert.Equal("600", bottom.text);

                bottom.SubmitText("800"); // millimetres, as the user types them

                Assert.Equal(800f, Vector2.Distance(Handle(2), Handle(3)), 2);
                Assert.Equal("800", bottom.text);
                // The far vertex moved along the edge; the left side, aligned with it, came along.
                Assert.Equal(-500f, Handle(3).x, 2);
                Assert.Equal(-500f, Handle(0).x, 2);
                Assert.Equal("400", vertices[3].Find("LengthInput").GetComponent<InputField>().text);
            }
            finally
            {
                view.closeButton.onClick.Invoke();
                ProgramFixture.Frames(() => !view, 10);
            }
        }
    }
}
