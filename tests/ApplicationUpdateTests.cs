/*
 * Unit tests for the version logic in WellaVio.ApplicationUpdate: how a single file's four-part
 * version is parsed and compared, and how a whole application is compared against the server's
 * file list.
 */
using System;
using WellaVio.ApplicationUpdate;
using Xunit;

namespace WellaVio.Tests
{
    public class ApplicationUpdateTests
    {
        /// <summary>
        /// Parse builds the file from the version string alone, so the name is set afterwards.
        /// </summary>
        private static ApplicationFile File(string name, string version)
        {
            ApplicationFile f = ApplicationFile.Parse(version);
            f.Name = name;
            return f;
        }

        [Fact]
        public void VersionsParseAndCompareFromMajorToRevision()
        {
            // The test expects null, not an exception, for a version with only three parts or with
            // a part that is not a number.
            Assert.Null(ApplicationFile.Parse("1.2.3"));
            Assert.Null(ApplicationFile.Parse("1.2.x.4"));
            Assert.True(File("a.dll", "1.2.3.4").IsOlderThan(File("A.DLL", "1.2.3.5")));
            Assert.False(File("a.dll", "1.3.0.0").IsOlderThan(File("a.dll", "1.2.9.9")));
            Assert.False(File("a.dll", "1.2.3.4").IsOlderThan(File("a.dll", "1.2.3.4")));
            // The test expects a plain Exception when comparing two files with different names.
            Assert.Throws<Exception>(() => File("a.dll", "1.0.0.0").IsOlderThan(File("b.dll", "2.0.0.0")));
        }

        [Fact]
        public void ApplicationIsOlderWhenTheServerHasANewerOrAnExtraFile()
        {
            UpdateApplication local = new UpdateApplication { Aplication = File("App.exe", "1.0.0.0"), MinDBVersion = "2.3.4" };
            local.Files.Add(File("Lib.dll", "1.0.0.0"));
            UpdateApplication server = new UpdateApplication { Aplication = File("App.exe", "1.0.0.0") };
            server.Files.Add(File("Lib.dll", "1.0.0.0"));
            Assert.False(local.IsOlderThan(server));

            server.Files[0] = File("Lib.dll", "1.0.0.1");
            Assert.True(local.IsOlderThan(server));

            server.Files[0] = File("Lib.dll", "1.0.0.0");
            server.Files.Add(File("New.dll", "1.0.0.0"));
            Assert.True(local.IsOlderThan(server));

            // From MinDBVersion "2.3.4" the test expects MinorVersion 2, and null from GetMaxDB
            // because no maximum was set.
            Assert.Equal(2, local.GetMinDB().MinorVersion);
            Assert.Null(local.GetMaxDB());
        }
    }
}
