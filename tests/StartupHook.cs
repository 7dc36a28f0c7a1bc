#region

using System;
using System.IO;
using System.Reflection;

#endregion

/// <summary>
/// Loaded into Program.exe through DOTNET_STARTUP_HOOKS by the tests: the record that Run()
/// registers lives only in memory, so at exit this prints it to the terminal.
/// </summary>
internal class StartupHook
{
    public static void Initialize()
    {
        AppDomain.CurrentDomain.ProcessExit += (sender, eventArgs) =>
        {
            var programType = Type.GetType("Core.Program, Program");
            var runningInstance = programType
                .GetField("RunningInstance", BindingFlags.NonPublic | BindingFlags.Static)
                .GetValue(null);
            var environmentStructure = programType
                .GetField("EnvironmentStructure", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(runningInstance);

            foreach (var field in environmentStructure.GetType().GetFields(
                BindingFlags.NonPublic | BindingFlags.Instance))
            {
                var value = field.GetValue(environmentStructure);
                Console.Out.WriteLine(
                    $"record {field.Name}={(value as FileStream)?.Name ?? value}");
            }
        };
    }
}
