/*
 * Checks that the command-line switches passed to gmdlMain's private SetCmdOptions decide the
 * data, system and temp folders, the title and the screen-reset flag, and that SetDataDirectory
 * then creates the working subfolders.
 */
using System;
using System.IO;
using System.Reflection;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Reaches gmdlMain's private static methods by reflection; exceptions thrown inside them
        /// arrive wrapped in TargetInvocationException.
        /// </summary>
        static object Call(string name, params object[] args) =>
            typeof(gmdlMain).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);

        [Fact]
        public void CommandLineChoosesTheFoldersAndTitle()
        {
            string dir = Path.Combine(Path.GetTempPath(), "selbeno-start-" + Guid.NewGuid().ToString("N"));
            string temp = dir + "-temp";
            Call("SetCmdOptions", (object)new[] { "/Data=" + dir, "/temp=" + temp, "/title=Dock 4", "ScreenReset", "/header=a=b" });
            Assert.True((bool)Call("SetDataDirectory"));

            string sep = Path.DirectorySeparatorChar.ToString();
            Assert.Equal(dir + sep, gmdlMain.SystemDir);
            Assert.Equal(gmdlMain.SystemDir, gmdlMain.DataDir);
            Assert.Equal(temp + sep, gmdlMain.TempDir);
            Assert.Equal("Dock 4", GlobalInfo.gblTitle);
            Assert.True(GlobalInfo.gblScreenReset);
            // The flag is global, so it is put back before later tests in the same process see it.
            GlobalInfo.gblScreenReset = false;
            Assert.NotEqual("a=b", GlobalInfo.gblHeader);
            foreach (string sub in new[] { "Query", "Sounds", "Resources" })
                Assert.True(Directory.Exists(Path.Combine(dir, sub)));
        }
    }
}
