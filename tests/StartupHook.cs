#region

using System;
using System.IO;
using System.Reflection;

#endregion

/// <summary>
/// Loaded into Program.exe through DOTNET_STARTUP_HOOKS by the tests: at exit it prints the
/// record of the instance that Run() registered, which lives only in memory.
/// </summary>
internal class StartupHook
{
    public static void Initialize()
    {
        AppDomain.CurrentDomain.ProcessExit += (sender, eventArgs) =>
        {
            var flags = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            var programType = Type.GetType("Core.Program, Program");
            var environmentStructure = programType
                .GetField("EnvironmentStructure", flags)
                .GetValue(programType.GetField("RunningInstance", flags).GetValue(null));

            foreach (var field in environmentStructure.GetType().GetFields(flags))
            {
                var value = field.GetValue(environmentStructure);
                Console.Out.WriteLine(
                    $"record {field.Name}={(value as FileStream)?.Name ?? value}");
            }
        };
    }
}
