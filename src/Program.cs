#region

using System;
using System.Diagnostics;
using System.IO;

#endregion

namespace Core
{
    /// <summary>
    /// Construction does all the work: it styles the console, then prepares the desktop and waits
    /// for a key.
    /// </summary>
    internal class Program
    {
        internal string[] ArgumentArray;

        internal EnvironmentStructure EnvironmentStructure;

        /// <summary>
        /// The structure is a value type, so callers must take the returned copy to see any
        /// changes.
        /// </summary>
        internal EnvironmentStructure EnvironmentConsole(
            EnvironmentStructure environmentStructure)
        {
            Console.BackgroundColor = ConsoleColor.Blue;
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.Clear();

            var stringJoin = string.Join($"{'\n'}",
                string.Empty,
                string.Empty + $"\tasd");

            Console.Out.WriteLine(stringJoin);

            return environmentStructure;
        }

        internal EnvironmentStructure EnvironmentDesktop(
            EnvironmentStructure environmentStructure)
        {
            var desktop = Environment.SpecialFolder.Desktop;
            var desktopFolderPath =
                Environment.GetFolderPath(desktop);
            var pathExecutable =
                Process.GetCurrentProcess().MainModule.FileName;
            var filenameExecutable = Path.GetFileName(pathExecutable);
            var filenameExecutableWithoutExtension =
                Path.GetFileNameWithoutExtension(pathExecutable);

            var filenameExecutablePath = Path.Combine(
                desktopFolderPath,
                filenameExecutable);
            var directoryExecutablePath =
                Path.Combine(desktopFolderPath,
                    filenameExecutableWithoutExtension);
            var filenameExecutablePathWithDirectory =
                Path.Combine(directoryExecutablePath,
                    filenameExecutable);
            // The note sits inside the folder and shares the program's name, e.g.
            // Desktop\app\app.txt.
            var permissionsExecutablePath = Path.ChangeExtension(
                filenameExecutablePathWithDirectory,
                "txt");

            // The copy and the Explorer window happen only while no same-named file sits on the
            // desktop. Running from the desktop copy, or any later run, skips both.
            if (!File.Exists(filenameExecutablePath))
            {
                File.Copy(
                    Process.GetCurrentProcess().MainModule.FileName,
                    filenameExecutablePath);

                {
                    var processStartInfo =
                        new ProcessStartInfo("explorer",
                            desktopFolderPath);

                    var process = new Process();
                    process.StartInfo = processStartInfo;
                    using (process)
                    {
                        process.Start();
                        process.Close();
                        process.Dispose();
                    }
                }
            }

            if (!Directory.Exists(directoryExecutablePath))
            {
                var directoryStructure =
                    Directory.CreateDirectory(directoryExecutablePath);

                // DirectoryInfo is set only on a run that creates the folder, and otherwise keeps
                // its previous value.
                environmentStructure.DirectoryInfo = directoryStructure;
            }

            if (!File.Exists(permissionsExecutablePath))
            {
                FileStream fileStream;
                using (fileStream =
                    File.Create(permissionsExecutablePath))
                {
                    var stringJoin =
                        string.Join($"{'\n'}",
                            string.Empty,
                            string.Empty + $"\to META",
                            string.Empty,
                            string.Empty + $"\to {filenameExecutable}",
                            string.Empty,
                            string.Empty + $"\tx KEEP");

                    // On .NET Framework this is the system ANSI code page, so the note's bytes
                    // depend on the machine.
                    var encodingDefault = System.Text.Encoding.Default;
                    var stringJoinBytes =
                        encodingDefault.GetBytes(stringJoin);

                    fileStream.Write(
                        stringJoinBytes,
                        0,
                        stringJoinBytes.Length);

                    fileStream.Flush();
                    fileStream.Close();
                    fileStream.Dispose();
                }

                // The stored stream is already closed by this point.
                environmentStructure.FileStream = fileStream;
            }

            {
                var stringJoin = string.Join($"{'\n'}",
                    string.Empty + $"\to: End of program reached .",
                    string.Empty,
                    string.Empty + $"\to: Press 'f' key to flush .",
                    string.Empty,
                    string.Empty + $"\tPrompt:");

                Console.Out.WriteLine(stringJoin);
                // Column 16 on row 6 leaves the cursor one space after "\tPrompt:". "\tasd" was
                // written on rows 0 and 1, and this block fills rows 2 to 6. The tab reaches
                // column 8 and "Prompt:" ends at column 15.
                Console.CursorLeft = 16;
                Console.CursorTop = 6;
                Console.SetCursorPosition(
                    Console.CursorLeft,
                    Console.CursorTop);
                Console.CursorVisible = true;

                // The key is not echoed. Any key other than F skips the deletion and the method
                // just records the paths.
                var consoleReadKey = Console.ReadKey(true);

                if (consoleReadKey.Key == ConsoleKey.F)
                {
                    var getDirectories =
                        Directory.GetDirectories(
                            desktopFolderPath);

                    foreach (var getDirectory in getDirectories)
                    {
                        var getFiles = Directory.GetFiles(
                            getDirectory);
                        foreach (var getFile in getFiles)
                        {
                            // Matching ignores extensions, so the folder's own note file (for
                            // example app.txt for app.exe) makes that folder qualify. So does any
                            // other desktop folder holding a same-named file.
                            if (Path
                                .GetFileNameWithoutExtension(
                                    getFile) ==
                                filenameExecutableWithoutExtension)
                            {
                                Directory.Delete(getDirectory,
                                    true);
                                // The folder and its files are already gone, so stop checking them
                                // and move to the next folder.
                                break;
                            }
                        }
                    }
                }

                environmentStructure.Desktop =
                    desktopFolderPath;
                environmentStructure.Filename = 
                    filenameExecutablePath;
                environmentStructure.Directory =
                    directoryExecutablePath;
            }

            return environmentStructure;
        }

        internal Program(string[] argumentArray)
        {
            this.ArgumentArray = argumentArray;

            var environmentStructure = new EnvironmentStructure();

            // Each step returns a modified copy, which is reassigned so the next step builds on
            // it.
            environmentStructure =
                EnvironmentConsole(environmentStructure);

            environmentStructure =
                EnvironmentDesktop(environmentStructure);

            this.EnvironmentStructure =
                environmentStructure;
        }

        ~Program()
        {
        }

        internal void Run()
        {
            RunningInstance = this;
        }

        internal static Program RunningInstance;

        internal static void Main(string[] argumentArray)
        {
            var program = new Program(argumentArray);
            program.Run();
        }
    }
}
