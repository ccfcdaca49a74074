using System.IO;
using System.Linq;
using System.Text;
using Lanvafen.HouseBox.Models;
using Lanvafen.Tests;
using UnityEngine;
using Xunit;

namespace Tests.Start
{
    /// <summary>
    /// Art the build does not hold: bundles from the server load as blank placeholder models.
    /// </summary>
    [Collection("Program")]
    public class PlaceholderArtTests
    {
        private readonly ProgramFixture program;

        public PlaceholderArtTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>
        /// The art the start and every picture-showing screen load (the drawing tool's marks, the
        /// loading and missing-picture placeholders) is there, as blank images.
        /// </summary>
        [Fact]
        public void StartArtIsPresent()
        {
            Assert.NotNull(Singleton<RawImageManager>.Instance);
            Texture noPicture = Singleton<UIManager>.Instance.GetSprite("no_tex").texture;
            Assert.Equal((2, 2), (noPicture.width, noPicture.height));
            Assert.NotSame(noPicture, Singleton<UIManager>.Instance.GetSprite("loading_tex").texture);
            Assert.DoesNotContain(PlayerLoopHost.MissingResources, r => r.StartsWith("NewUI/Sprites/") || r.StartsWith("Line/"));
        }

        /// <summary>
        /// A good whose model file was uploaded with the program's own calls is fetched from the
        /// server as a bundle and reaches the scene as a box of the model's extent, with a renderer
        /// and, as an imported model, no collider.
        /// </summary>
        [Fact]
        public void GoodsBundleReachesTheSceneAsAPlaceholder()
        {
            program.SignedIn();
            AssetFile file = null;
            Lanvafen.HouseBox.APIHelper.UploadAssetFile(WebConfigHelper.Config.AssetPath, Encoding.UTF8.GetBytes("v 0 0 0\nv 0.4 0.45 0.4\n"), 0, "stool.obj", string.Empty, null, (r, s) => file = r);
            Assert.True(ProgramFixture.Frames(() => file != null));
            RecordId asset = null, style = null;
            int Option(string attribute, string alias) => WebConfigHelper.Category.Attributes.First(a => a.Alias == attribute).Options.First(o => o.Alias == alias).Id;
            Lanvafen.HouseBox.APIHelper.AddAsset(string.Empty, 1, string.Empty, 0, string.Empty, "(40, 45, 40)", "(0, 0, 0)", file.Guid, 0, Option("AttachLayer", "DM"), string.Empty, 0, (r, s) => asset = r);
            Assert.True(ProgramFixture.Frames(() => asset != null));
            Lanvafen.HouseBox.APIHelper.AddAssetStyle(string.Empty, string.Empty, string.Empty, string.Empty, "stool", string.Empty, string.Empty, null, asset.Guid, Option("CombinationCategory", "Model"), 0, string.Empty, string.Empty, string.Empty, (r, s) => style = r);
            Assert.True(ProgramFixture.Frames(() => style != null));

            // As the library does on listing the good: its details synced, then its model loaded.
            bool synced = false;
            AssetHelper.SyncAssetDetail(new AssetItem { Id = style.Guid, Flag = string.Empty }, d => synced = true);
            Assert.True(ProgramFixture.Frames(() => synced));
            Object loaded = null;
            AssetHelper.Load("placeholder-art", style.Guid, (status, progress) => { }, o => loaded = o);
            Assert.True(ProgramFixture.Frames(() => loaded != null));
            try
            {
                // The bundle's bytes as the server served them, kept in the program's bundle cache.
                Assert.Equal("v 0 0 0\nv 0.4 0.45 0.4\n", File.ReadAllText(MJPath.TemporaryCacheFilePath + Md5Hash.GetMd5Hash(file.Guid)));
                var model = (GameObject)loaded;
                Assert.Same(model, GameObject.Find("/" + model.name));
                Renderer body = model.GetComponentInChildren<MeshRenderer>();
                Assert.NotNull(body.sharedMaterial);
                Assert.Equal(new Vector3(0.4f, 0.45f, 0.4f), body.GetComponent<MeshFilter>().sharedMesh.bounds.size);
                Assert.Null(model.GetComponentInChildren<Collider>());
            }
            finally
            {
                AssetHelper.UnLoad("placeholder-art", style.Guid);
                Object.Destroy(loaded);
            }
        }
    }
}
