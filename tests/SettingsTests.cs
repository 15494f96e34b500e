/*
 * Round-trips game settings through a file under DataPath. Values set on the shared manager are
 * expected on disk once the data manager is disposed, and a fresh manager reads them back,
 * converting each to the type of the default it is asked with. Delete removes the file, so
 * defaults return. A file holding another content type makes construction throw.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Xunit;

namespace Tests
{
    public class SettingsTests : GameTest
    {
        const string File_ = "GAMESETTINGSDATA.settings";

        [Fact]
        public void SavedSettingsAreReadBackAsTheAskedTypeAndDeleteRemovesThem()
        {
            GameSettingsDataManager settings = DataManager.Instance.GameSettings;
            Assert.Equal(1f, settings.Get("MusicVolume", 1f));
            settings.Set("MusicVolume", 0.5f);
            settings.Set("Level", 3);
            settings.Set("Tutorial", true);
            DataManager.Instance.Dispose();

            GameSettingsDataManager reread = new GameSettingsDataManager();
            Assert.Equal(0.5f, reread.Get("MusicVolume", 1f));
            Assert.Equal(3, reread.Get("Level", 0));
            // The stored 3 also comes back as the string "3", because the default's type decides
            // the conversion.
            Assert.Equal("3", reread.Get("Level", "none"));
            Assert.True(reread.Get("Tutorial", false));

            reread.Delete();
            Assert.False(File.Exists(Path.Combine(DataPath, File_)));
            Assert.Equal(1f, new GameSettingsDataManager().Get("MusicVolume", 1f));
        }

        [Fact]
        public void ASettingsFileHoldingAnotherTypeIsRefused()
        {
            new LocalDataHandler(File_).SaveFile(new List<string> { "MusicVolume", "0.5" });
            Assert.Throws<SerializationException>(() => new GameSettingsDataManager());
        }
    }
}
