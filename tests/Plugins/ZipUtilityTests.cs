/*
 * Checks a round trip: a folder zipped by ZipUtility.CreateZip and unpacked by ZipUtility.Unzip
 * into a new folder gets back its text and binary files at every depth, and Unzip's answer lists
 * only the png.
 */
using System.IO;
using Xunit;

namespace Tests.Plugins
{
    public class ZipUtilityTests
    {
        [Fact]
        public void CreateZipThenUnzipRestoresTheFolder()
        {
            // A random name keeps runs apart, and everything sits under root so the finally block
            // removes it all.
            string root = Path.Combine(Path.GetTempPath(), "ziputility-" + Path.GetRandomFileName());
            string source = Path.Combine(root, "source");
            Directory.CreateDirectory(Path.Combine(source, "sub", "deep"));
            File.WriteAllText(Path.Combine(source, "sub", "deep", "note.txt"), "deep");
            File.WriteAllText(Path.Combine(source, "plan.txt"), "plan data");
            File.WriteAllBytes(Path.Combine(source, "sub", "cover.png"), new byte[] { 137, 80, 78, 71, 1, 2, 3 });
            try
            {
                string zip = Path.Combine(root, "out.zip");
                ZipUtility.CreateZip(source, zip);
                string target = Path.Combine(root, "target");

                // The target folder does not exist yet, so Unzip must create the nested folders
                // itself.
                var images = ZipUtility.Unzip(zip, target);

                Assert.Equal("plan data", File.ReadAllText(Path.Combine(target, "plan.txt")));
                Assert.Equal(new byte[] { 137, 80, 78, 71, 1, 2, 3 }, File.ReadAllBytes(Path.Combine(target, "sub", "cover.png")));
                Assert.Equal("deep", File.ReadAllText(Path.Combine(target, "sub", "deep", "note.txt")));
                // The expected path uses a forward slash whatever the platform's separator, and
                // neither text file is listed.
                Assert.Equal(new[] { "sub/cover.png" }, images);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
