/*
 * Checks Storage as a key-value store and as an event source: find gives null for unknown keys,
 * add overwrites, an empty key is not kept, and removing a missing key is harmless. Each report
 * method raises only its own event, with the reported string as sender.
 */
using Xunit;

namespace WebGrabber.Tests
{
    public class StorageTests
    {
        [Fact]
        public void KeepsValuesByKey()
        {
            var storage = new Storage();
            Assert.Null(storage.find("a"));
            storage.remove("a");

            storage.add("a", "1");
            Assert.Equal("1", storage.find("a"));
            storage.add("a", "2");
            Assert.Equal("2", storage.find("a"));

            // An empty key is not stored, so find returns null here even though a value was added.
            storage.add("", "3");
            Assert.Null(storage.find(""));

            storage.remove("a");
            Assert.Null(storage.find("a"));
        }

        [Fact]
        public void ReportsRaiseTheirOwnEvent()
        {
            var storage = new Storage();
            // These reports run before any handler is attached and must not throw.
            storage.reportHuoHao("h");
            storage.reportRow("r");
            storage.reportRowAndSearch("s");

            string huohao = null, row = null, search = null;
            storage.OnHuohaoFinded += (sender, e) => huohao = (string)sender;
            storage.OnRowFinded += (sender, e) => row = (string)sender;
            storage.OnRowFindedAndSearch += (sender, e) => search = (string)sender;
            storage.reportHuoHao("h");
            storage.reportRow("r");
            storage.reportRowAndSearch("s");

            Assert.Equal(("h", "r", "s"), (huohao, row, search));
        }
    }
}
