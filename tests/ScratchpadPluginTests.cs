using System.Collections;
using System.Collections.Generic;
using System.Resources;
using Xunit;

namespace NativeScratchpadPlugin.Tests
{
    public class RoomSettings : MySettings
    {
        public string Room { get; set; }
    }

    // WPF does not run under Mono, so these test only what the plugin does without it.
    public class ScratchpadPluginTests
    {
        [Fact]
        public void SettingsComeBackFromTheirBytes()
        {
            MySettings settings = new MySettings { FromAddress = "board@example.org", Subject = "Notes", Smtp = "localhost" };

            MySettings read = MySettings.FromBytes(settings.ToBytes());

            Assert.Equal("board@example.org", read.FromAddress);
            Assert.Equal("Notes", read.Subject);
            Assert.Equal("localhost", read.Smtp);
            // A derived class writes its own root element, which FromBytes answers with null.
            Assert.Null(MySettings.FromBytes(new RoomSettings { Subject = "Notes" }.ToBytes()));
        }

        [Fact]
        public void WindowAndIconsArePacked()
        {
            // Load reads the icons and the window reads its XAML through pack URIs into this resource.
            List<string> names = new List<string>();
            using (ResourceReader reader = new ResourceReader(typeof(MySettings).Assembly.GetManifestResourceStream("ScratchpadPlugin.g.resources")))
            {
                foreach (DictionaryEntry entry in reader)
                {
                    names.Add((string)entry.Key);
                }
            }

            Assert.Contains("mainwindow.baml", names);
            Assert.Contains("close.png", names);
            Assert.Contains("scratchpad.png", names);
        }
    }
}
