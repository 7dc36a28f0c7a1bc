#region

using System;
using System.Diagnostics;
using System.IO;

#endregion

namespace Core.Tests
{
    /// <summary>
    /// Runs the published Program.exe as a user does, in a terminal made by script, with a new
    /// home holding Desktop/ and stubs/ first on PATH: first the published file with a key other
    /// than F, then its desktop copy with F. Each run takes about 10 s, since nothing answers the
    /// terminal's cursor-position query.
    /// </summary>
    public class ProgramRunsFixture
    {
        internal string DesktopFolderPath;
        internal string ExplorerLogPath;
        internal string FirstRunScreen;
        internal bool DesktopCopyExistsAfterFirstRun;
        internal bool SameNamedFolderExistsAfterFirstRun;
        internal string NoteAfterFirstRun;
        internal string ExplorerLogAfterFirstRun;

        public ProgramRunsFixture()
        {
            var repositoryFolderPath = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(repositoryFolderPath, "stubs")))
            {
                repositoryFolderPath = Path.GetDirectoryName(
                    repositoryFolderPath.TrimEnd(Path.DirectorySeparatorChar));
            }

            var homeFolderPath =
                Directory.CreateTempSubdirectory("program-tests").FullName;
            this.DesktopFolderPath = Path.Combine(homeFolderPath, "Desktop");
            this.ExplorerLogPath = Path.Combine(homeFolderPath, "explorer.log");

            // One desktop folder holds a file of the program's name, another only other names.
            Directory.CreateDirectory(Path.Combine(this.DesktopFolderPath, "Other"));
            File.WriteAllText(
                Path.Combine(this.DesktopFolderPath, "Other", "Program.cfg"),
                string.Empty);
            Directory.CreateDirectory(Path.Combine(this.DesktopFolderPath, "Keep"));
            File.WriteAllText(
                Path.Combine(this.DesktopFolderPath, "Keep", "Other.cfg"),
                string.Empty);

            this.FirstRunScreen = this.RunInTerminal(
                repositoryFolderPath,
                Path.Combine(repositoryFolderPath, "publish", "Program.exe"),
                homeFolderPath,
                "x");

            this.DesktopCopyExistsAfterFirstRun = File.Exists(
                Path.Combine(this.DesktopFolderPath, "Program.exe"));
            this.SameNamedFolderExistsAfterFirstRun = Directory.Exists(
                Path.Combine(this.DesktopFolderPath, "Other"));
            this.NoteAfterFirstRun = File.ReadAllText(
                Path.Combine(this.DesktopFolderPath, "Program", "Program.txt"));
            this.ExplorerLogAfterFirstRun = File.ReadAllText(this.ExplorerLogPath);

            this.RunInTerminal(
                repositoryFolderPath,
                Path.Combine(this.DesktopFolderPath, "Program.exe"),
                homeFolderPath,
                "f");
        }

        /// <summary>
        /// Returns what the run wrote to its terminal. StartupHook prints the record at exit.
        /// </summary>
        internal string RunInTerminal(
            string repositoryFolderPath,
            string executablePath,
            string homeFolderPath,
            string key)
        {
            var processStartInfo = new ProcessStartInfo("script");
            processStartInfo.ArgumentList.Add("-qec");
            processStartInfo.ArgumentList.Add(executablePath);
            processStartInfo.ArgumentList.Add("/dev/null");
            processStartInfo.RedirectStandardInput = true;
            processStartInfo.RedirectStandardOutput = true;
            processStartInfo.Environment["HOME"] = homeFolderPath;
            processStartInfo.Environment["TERM"] = "xterm";
            processStartInfo.Environment.Remove("XDG_CONFIG_HOME");
            processStartInfo.Environment["PATH"] =
                Path.Combine(repositoryFolderPath, "stubs") + Path.PathSeparator +
                Environment.GetEnvironmentVariable("PATH");
            processStartInfo.Environment["EXPLORER_LOG"] = this.ExplorerLogPath;
            processStartInfo.Environment["DOTNET_STARTUP_HOOKS"] =
                typeof(StartupHook).Assembly.Location;

            using (var process = Process.Start(processStartInfo))
            {
                process.StandardInput.Write(key);
                process.StandardInput.Close();
                var screen = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return screen;
            }
        }
    }
}
