#region

using System.IO;
using Xunit;

#endregion

namespace Core.Tests
{
    /// <summary>
    /// One test a job of ../shared/jobs.md, on the two runs of ProgramRunsFixture.
    /// </summary>
    public class ProgramTests : IClassFixture<ProgramRunsFixture>
    {
        internal ProgramRunsFixture ProgramRuns;

        public ProgramTests(ProgramRunsFixture programRuns)
        {
            this.ProgramRuns = programRuns;
        }

        [Fact]
        public void StartStylesAndClearsConsoleThenPrintsAsd()
        {
            var screen = this.ProgramRuns.FirstRunScreen;

            Assert.Contains("\u001b[44m", screen);
            Assert.Contains("\u001b[33m", screen);
            Assert.Contains("\u001b[2J", screen);
            Assert.Contains("\r\n\tasd\r\n", screen);
        }

        [Fact]
        public void FirstRunCopiesItselfAndOpensExplorerOnDesktopOnce()
        {
            var explorerLine =
                $"explorer {this.ProgramRuns.DesktopFolderPath}\n";

            Assert.True(this.ProgramRuns.DesktopCopyExistsAfterFirstRun);
            Assert.Equal(explorerLine, this.ProgramRuns.ExplorerLogAfterFirstRun);
            Assert.Equal(explorerLine, File.ReadAllText(this.ProgramRuns.ExplorerLogPath));
        }

        [Fact]
        public void FirstRunCreatesFolderAndNote()
        {
            Assert.Equal(
                "\n\to META\n\n\to Program.exe\n\n\tx KEEP",
                this.ProgramRuns.NoteAfterFirstRun);
        }

        [Fact]
        public void PromptWaitsForKeyAndOnlyFFlushesSameNamedFolders()
        {
            var desktopFolderPath = this.ProgramRuns.DesktopFolderPath;

            Assert.Contains("\r\n\tPrompt:\r\n", this.ProgramRuns.FirstRunScreen);
            Assert.Contains("\u001b[7;17H", this.ProgramRuns.FirstRunScreen);
            Assert.True(this.ProgramRuns.SameNamedFolderExistsAfterFirstRun);
            Assert.False(Directory.Exists(Path.Combine(desktopFolderPath, "Program")));
            Assert.False(Directory.Exists(Path.Combine(desktopFolderPath, "Other")));
            Assert.True(Directory.Exists(Path.Combine(desktopFolderPath, "Keep")));
            Assert.True(File.Exists(Path.Combine(desktopFolderPath, "Program.exe")));
        }

        [Fact]
        public void RunRecordsPathsAndRegistersInstance()
        {
            var desktopFolderPath = this.ProgramRuns.DesktopFolderPath;
            var directoryPath = Path.Combine(desktopFolderPath, "Program");
            var screen = this.ProgramRuns.FirstRunScreen;

            Assert.Contains($"record Desktop={desktopFolderPath}\r\n", screen);
            Assert.Contains(
                $"record Filename={Path.Combine(desktopFolderPath, "Program.exe")}\r\n",
                screen);
            Assert.Contains($"record Directory={directoryPath}\r\n", screen);
            Assert.Contains($"record DirectoryInfo={directoryPath}\r\n", screen);
            Assert.Contains(
                $"record FileStream={Path.Combine(directoryPath, "Program.txt")}\r\n",
                screen);
        }
    }
}
