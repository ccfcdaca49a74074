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
    [Collection("Program")]
    public class ScreensTests
    {
        private readonly ProgramFixture program;

        public ScreensTests(ProgramFixture program)
        {
            this.program = program;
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

            // Kept proportions 1:2 give a 200 x 400 frame in the middle of the 400 x 400 picture;
            // dragged far left, it stops at the picture's left half.
            Singleton<UIManager>.Instance.ShowUI(UIType.CropToolView, null, source, true, new Vector2(2, 4));
            var view = (CropToolView)Singleton<UIManager>.Instance.GetController(UIType.CropToolView).View;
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

        /// <summary>
        /// Recommended works: each opening of the screen lists the designer's plans to pick from,
        /// also when the plan list is already cached, and a plan picked there is recommended.
        /// </summary>
        [Fact]
        public void AddProductionListsThePlansAtEveryOpening()
        {
            program.SignInNew();
            HousePlanInfo saved = null;
            Lanvafen.MelvoVio.APIHelper.SaveHousePlan(new HousePlanInfo { Name = "推荐方案", AccessLevel = 2 }, new HousePlan(), null, (r, s) => saved = r);
            Assert.True(ProgramFixture.Frames(() => saved != null));
            Singleton<PersonalModel>.Instance.isFirstRequestDesignList = true;
            for (int i = 0; i < 2; i++)
            {
                Singleton<UIManager>.Instance.ShowUI(UIType.AddProductionView);
                var view = (AddProductionView)Singleton<UIManager>.Instance.GetController(UIType.AddProductionView).View;
                Assert.True(ProgramFixture.Frames(() => view.workSelectGrid.childCount == 1), "opening " + i);
                // The plan, picked, joins the recommended works.
                UIClickListener.Get(view.workSelectGrid.GetChild(0).gameObject).OnClick();
                Assert.Equal(2, view.recommendWorksGrid.childCount);
                Singleton<UIManager>.Instance.DestroyUI(UIType.AddProductionView);
                ProgramFixture.Frames(() => false, 2);
            }
        }
    }
}
