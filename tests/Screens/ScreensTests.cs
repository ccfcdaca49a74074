using System;
using System.Collections.Generic;
using System.Linq;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.Tests;
using Xunit;

namespace Tests.Screens
{
    /// <summary>
    /// Helpers for the screen tests. The program and the server stand-in are started once by
    /// ProgramFixture; screens get views built here, since prefabs are not written.
    /// </summary>
    internal static class ScreenHost
    {
        /// <summary>
        /// Gives the registered controller of type a view built here (prefabs are not written) and
        /// lets the controller bind it, as UIController.CreateView does after loading the prefab.
        /// </summary>
        public static T Attach<T>(UIType type, Action<T> fill) where T : ViewPresenter
        {
            T view = Views.Child<T>(Singleton<UIManager>.Instance.uiForward, type.ToString());
            fill(view);
            Views.Bind(type, view);
            return view;
        }

        public static ButtonView ButtonView(string name)
        {
            var view = Views.Child<ButtonView>(null, name);
            view.button = view.gameObject.AddComponent<Button>();
            view.text = new GameObject("Text").AddComponent<Text>();
            return view;
        }
    }

    [Collection("Program")]
    public class ScreensTests
    {
        private readonly ProgramFixture program;

        public ScreensTests(ProgramFixture program)
        {
            this.program = program;
            // The scene's tip bar template shows refusals in a label; give it one if the scene
            // built it bare.
            GameObject tipBar = GameObject.Find("/UIRoot/InfoTipsView/TipBar");
            if (tipBar != null && tipBar.GetComponentInChildren<Text>(true) == null)
            {
                var label = new GameObject("Text", typeof(RectTransform));
                label.AddComponent<Text>();
                label.transform.SetParent(tipBar.transform, false);
            }
        }

        /// <summary>
        /// Goods: the decorate menu is built from the category config, one group per first level
        /// with its second levels as entries named by id.
        /// </summary>
        [Fact]
        public void DecorateMenuHasOneGroupPerFirstLevel()
        {
            var categorys = new List<FirstLevel>
            {
                new FirstLevel { Id = 1, Name = "家具", SecondLevels = new List<SecondLevel> { new SecondLevel { Id = 11, Name = "沙发" }, new SecondLevel { Id = 12, Name = "床" } } },
                new FirstLevel { Id = 2, Name = "灯具" },
            };
            List<MenuGroup> menu = DecorateSortController.BuildMenu(categorys);
            Assert.Equal(new[] { "家具", "灯具" }, menu.Select(g => g.firstLevel));
            Assert.Equal(new[] { "沙发", "床" }, menu[0].secondLevel);
            Assert.Equal(new[] { "11", "12" }, menu[0].secondLevelId);
            Assert.Empty(menu[1].secondLevel);
        }

        /// <summary>
        /// Editing: the crop tool cuts the part of the picture under its frame, scales it to the
        /// size asked for and hands it to OnCompleted.
        /// </summary>
        [Fact]
        public void CropToolHandsTheFramedPartAtTheAskedSize()
        {
            var source = new Texture2D(4, 4);
            var pixels = new Color[16];
            for (int i = 0; i < 16; i++) pixels[i] = (i % 4) < 2 ? Color.red : Color.blue;
            source.SetPixels(pixels);
            source.Apply();

            CropToolView view = ScreenHost.Attach<CropToolView>(UIType.CropToolView, v =>
            {
                v.picture = Views.Child<RawImage>(null, "Picture");
                v.picture.rectTransform.sizeDelta = new Vector2(400, 400);
                v.frame = new GameObject("Frame").AddComponent<RectTransform>();
                v.frame.SetParent(v.picture.transform, false);
                v.confirm = Views.Child<Button>(null, "Confirm");
                v.cancel = Views.Child<Button>(null, "Cancel");
            });
            // Kept proportions 1:2 give a 200 x 400 frame in the middle of the 400 x 400 picture;
            // dragged far left, it stops at the picture's left half.
            Singleton<UIManager>.Instance.ShowUI(UIType.CropToolView, null, source, true, new Vector2(2, 4));
            var controller = (CropToolController)Singleton<UIManager>.Instance.GetController(UIType.CropToolView);
            Texture2D result = null;
            controller.OnCompleted = t => result = t;
            Assert.Equal(new Vector2(200, 400), view.frame.sizeDelta);

            UIDragListener.Get(view.frame.gameObject).OnDrag(new UnityEngine.EventSystems.PointerEventData(null) { delta = new Vector2(-500, 30) });
            Assert.Equal(new Vector2(-100, 0), view.frame.anchoredPosition);
            view.confirm.onClick.Invoke();

            Assert.NotNull(result);
            Assert.Equal((2, 4), (result.width, result.height));
            Assert.All(result.GetPixels(), c => Assert.Equal(Color.red, c));
        }
    }
}
