/*
 * Drives Config.Get through three states of Scripts/config.json under the working directory:
 * absent, cut-off JSON, and a valid file. The first two states yield null. It then checks that
 * Match walks the mapping in order, passes over a rule whose filter is not a valid regular
 * expression, and returns the first rule whose filter matches, or null when none does.
 */
using System.IO;
using Xunit;

namespace WebGrabber.Tests
{
    public class ConfigTests
    {
        // The loaded config is static and loads once it succeeds, so the failing loads come first.
        [Fact]
        public void LoadsStartUrlAndMatchesTheFirstValidRule()
        {
            string home = Directory.GetCurrentDirectory();
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                // The test writes and reads the config by a relative path, so switching to the
                // empty temp folder points the lookup at a directory with no Scripts folder yet.
                Directory.SetCurrentDirectory(dir);
                Assert.Null(Config.Get());

                Directory.CreateDirectory("Scripts");
                File.WriteAllText("Scripts/config.json", "{ \"startUrl\": ");
                Assert.Null(Config.Get());

                File.WriteAllText("Scripts/config.json", @"{
                    ""startUrl"": ""https://example.com/"",
                    ""mapping"": [
                        { ""filter"": ""(unclosed"", ""script"": ""broken.js"" },
                        { ""filter"": ""example\\.com/item/"", ""script"": ""item.js"" },
                        { ""filter"": ""example\\.com"", ""script"": ""site.js"" }
                    ]
                }");
                Config config = Config.Get();
                Assert.Equal("https://example.com/", config.startUrl);
                // The item URL matches both later filters, so item.js is expected only because its
                // rule is listed before the broader site.js rule.
                Assert.Equal("item.js", config.Match("https://example.com/item/7").script);
                Assert.Equal("site.js", config.Match("https://example.com/list").script);
                Assert.Null(config.Match("https://other.org/"));
            }
            finally
            {
                Directory.SetCurrentDirectory(home);
                Directory.Delete(dir, true);
            }
        }
    }
}
