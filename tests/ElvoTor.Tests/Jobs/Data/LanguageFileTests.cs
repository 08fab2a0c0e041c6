using System;
using System.IO;
using ElvoTor.Managers.Languages;
using ElvoTor.Managers.Languages.Exceptions;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Tests.CLIQ;
using Xunit;

namespace ElvoTor.Tests.Jobs.Data
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class LanguageFileTests
    {
        private readonly Folders folders = new Folders();

        private void Write(string id, params string[] lines)
        {
            File.WriteAllLines(Path.Combine(folders.Path, "ElvoTor.lang_" + id + ".cfg"), lines);
        }

        private Registered Register()
        {
            return new Registered().Add<ILocationManager>(folders).Add<ILogManager>(new NoLog());
        }

        [Fact]
        public void ALanguageFileIsListedLoadedAndLookedUpWithoutRegardToCase()
        {
            Write("xx", "// written by the test", "--ELVOTORLANGUAGES", "--ELVOTORLANGUAGES:xx:Testish:Test language",
                "@Menu", "#File.Open:Open a file -- a note", "#Two:Line one\\nLine two", "#Bad id:not a text", "#Empty: -- nothing",
                "@Other", "#File.Open:Other open");
            using (Register())
            {
                var manager = new LanguageManager();
                manager.LoadAvailableLanguages();
                manager.LoadLanguage("xx");

                Assert.Equal("Testish", Assert.Single(manager.AvailableLanguages).LanguageName);
                Assert.Equal("xx", manager.IDLanguage);
                Assert.Equal("Open a file", manager["menu.file.open"]);
                Assert.Equal("Other open", manager["OTHER.File.Open"]);
                Assert.Equal("Line one" + Environment.NewLine + "Line two", manager["Menu.Two"]);
                Assert.Equal("#Menu.Empty", manager["Menu.Empty"]);
                Assert.Equal("#Menu.Bad id", manager["Menu.Bad id"]);
                Assert.True(manager.TextNotFound(manager["Menu.Missing"]));
                Assert.False(manager.TextNotFound(manager["Menu.File.Open"]));
            }
        }

        [Fact]
        public void AFileWithoutHeaderOrWithATextOutsideAGroupIsRefusedAndTheLanguageInUseStays()
        {
            Write("aa", "--ELVOTORLANGUAGES", "--ELVOTORLANGUAGES:aa:A:A", "@Menu", "#Open:Open");
            Write("bb", "--ELVOTORLANGUAGES", "#Open:Open", "@Menu");
            Write("cc", "@Menu", "#Open:Open");
            Write("dd", "--ELVOTORLANGUAGES", "--ELVOTORLANGUAGES:dd:D:D", "--ELVOTORLANGUAGES:dd:D:D", "@Menu");
            using (Register())
            {
                var manager = new LanguageManager();
                manager.LoadLanguage("aa");

                Assert.Throws<LanguageManagerLanguageCannotBeLoadedException>(() => manager.LoadLanguage("bb"));
                Assert.Throws<LanguageManagerLanguageCannotBeLoadedException>(() => manager.LoadLanguage("cc"));
                Assert.Throws<LanguageManagerLanguageCannotBeLoadedException>(() => manager.LoadLanguage("dd"));
                var missing = Assert.Throws<LanguageManagerLanguageCannotBeLoadedException>(() => manager.LoadLanguage("zz"));
                Assert.IsType<LanguageManagerLanguageFileNotFoundException>(missing.InnerException);
                Assert.Throws<ArgumentException>(() => manager.LoadLanguage(""));

                Assert.Equal("aa", manager.IDLanguage);
                Assert.Equal("Open", manager["Menu.Open"]);
            }
        }
    }
}
