#region

using System;
using System.Diagnostics;
using System.IO;
using Xunit;

#endregion

namespace Core.Tests
{
    /// <summary>
    /// Runs the published Program.exe as a user does: in a terminal made by script, with a new
    /// home holding Desktop/, and stubs/ first on PATH. Each run waits about 10 s, since nothing
    /// answers the terminal's cursor-position query. The first run, key X, is shared.
    /// </summary>
    public class ProgramTests
    {
        internal static string RepositoryFolderPath =
            Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));

        internal static string PublishedExecutablePath =
            Path.Combine(RepositoryFolderPath, "publish", "Program.exe");

        internal static string FirstRunDesktopFolderPath = CreateDesktop();

        internal static string FirstRunScreen =
            RunInTerminal(PublishedExecutablePath, FirstRunDesktopFolderPath, "x");

        /// <summary>
        /// One desktop folder holds a file of the program's name, another only other names.
        /// </summary>
        internal static string CreateDesktop()
        {
            var desktopFolderPath = Path.Combine(
                Directory.CreateTempSubdirectory("program-tests").FullName,
                "Desktop");
            Directory.CreateDirectory(Path.Combine(desktopFolderPath, "Other"));
            Directory.CreateDirectory(Path.Combine(desktopFolderPath, "Keep"));
            File.WriteAllText(Path.Combine(desktopFolderPath, "Other", "Program.cfg"), "");
            File.WriteAllText(Path.Combine(desktopFolderPath, "Keep", "Other.cfg"), "");
            return desktopFolderPath;
        }

        /// <summary>
        /// Returns what the run wrote to its terminal; StartupHook adds the record at exit.
        /// </summary>
        internal static string RunInTerminal(
            string executablePath,
            string desktopFolderPath,
            string key)
        {
            var processStartInfo = new ProcessStartInfo(
                "script", ["-qec", executablePath, "/dev/null"]);
            processStartInfo.RedirectStandardInput = true;
            processStartInfo.RedirectStandardOutput = true;
            processStartInfo.Environment["HOME"] = Path.GetDirectoryName(desktopFolderPath);
            processStartInfo.Environment["TERM"] = "xterm";
            processStartInfo.Environment["PATH"] =
                Path.Combine(RepositoryFolderPath, "stubs") + Path.PathSeparator +
                Environment.GetEnvironmentVariable("PATH");
            processStartInfo.Environment["EXPLORER_LOG"] =
                Path.Combine(desktopFolderPath, "../explorer.log");
            processStartInfo.Environment["DOTNET_STARTUP_HOOKS"] =
                typeof(StartupHook).Assembly.Location;

            using (var process = Process.Start(processStartInfo))
            {
                process.StandardInput.Write(key);
                process.StandardInput.Close();
                return process.StandardOutput.ReadToEnd();
            }
        }

        [Fact]
        public void StartStylesAndClearsConsoleThenPrintsAsd()
        {
            Assert.Contains("\u001b[44m", FirstRunScreen);
            Assert.Contains("\u001b[33m", FirstRunScreen);
            Assert.Contains("\u001b[2J", FirstRunScreen);
            Assert.Contains("\r\n\tasd\r\n", FirstRunScreen);
        }

        [Fact]
        public void FirstRunCopiesItselfAndOpensExplorerOnDesktop()
        {
            Assert.True(File.Exists(Path.Combine(FirstRunDesktopFolderPath, "Program.exe")));
            Assert.Equal(
                $"explorer {FirstRunDesktopFolderPath}\n",
                File.ReadAllText(Path.Combine(FirstRunDesktopFolderPath, "../explorer.log")));
        }

        [Fact]
        public void FirstRunCreatesFolderAndNote()
        {
            Assert.Equal(
                "\n\to META\n\n\to Program.exe\n\n\tx KEEP",
                File.ReadAllText(
                    Path.Combine(FirstRunDesktopFolderPath, "Program", "Program.txt")));
        }

        [Fact]
        public void PromptWaitsForKeyAndKeyOtherThanFDeletesNothing()
        {
            Assert.Contains("\r\n\tPrompt:\r\n", FirstRunScreen);
            Assert.Contains("\u001b[7;17H", FirstRunScreen);
            Assert.True(Directory.Exists(Path.Combine(FirstRunDesktopFolderPath, "Other")));
        }

        [Fact]
        public void RunRecordsPathsAndRegistersInstance()
        {
            var directoryPath = Path.Combine(FirstRunDesktopFolderPath, "Program");

            Assert.Contains(
                string.Join("\r\n",
                    $"record Desktop={FirstRunDesktopFolderPath}",
                    $"record Filename={directoryPath}.exe",
                    $"record Directory={directoryPath}",
                    $"record DirectoryInfo={directoryPath}",
                    $"record FileStream={directoryPath}/Program.txt"),
                FirstRunScreen);
        }

        [Fact]
        public void DesktopCopySkipsInstallAndFFlushesSameNamedFolders()
        {
            var desktopFolderPath = CreateDesktop();
            var desktopCopyPath = Path.Combine(desktopFolderPath, "Program.exe");
            File.Copy(PublishedExecutablePath, desktopCopyPath);

            RunInTerminal(desktopCopyPath, desktopFolderPath, "f");

            Assert.False(File.Exists(Path.Combine(desktopFolderPath, "../explorer.log")));
            Assert.False(Directory.Exists(Path.Combine(desktopFolderPath, "Program")));
            Assert.False(Directory.Exists(Path.Combine(desktopFolderPath, "Other")));
            Assert.True(Directory.Exists(Path.Combine(desktopFolderPath, "Keep")));
            Assert.True(File.Exists(desktopCopyPath));
        }
    }
}
