/*
 * Two start-up tests. The first loads a level in process and checks that both plugins read their
 * shipped data: an alarm type connected to puzzle 200, a reactor modifier for objective 400, and a
 * single reactor spawn entry for 400. Starting the main game again must not print the init message
 * and must keep the same alarm manager. The second runs Host.dll in a child process with a data
 * folder that does not exist. It expects exit code 0, init and error log lines, and no success
 * message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using EastColonyProtocols.EastColony;
using Modules;
using Xunit;

public class StartTests
{
    [Fact]
    public void BothPluginsLoadTheirShippedDataAndTheStartMenuInitialisesOnce()
    {
        Level.New();
        Assert.True(CoreMain.Current.Inited);
        Assert.Equal(200u, Level.ShippedAlarms.CustomAlarmTypes.Data[0].ConnectedToPuzzleType);
        // The modifier list is private, so it is read through reflection; entry 1 is the custom
        // modifier.
        var modifiers = (System.Collections.IList)typeof(LG_Warden_ReactorModifierManager).GetField("modifiers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(CoreMain.ReactorModifierManager);
        Assert.Equal(400u, Assert.IsType<LG_Warden_ReactorModifier_Custom>(modifiers[1]).ObjectiveDataID);
        Assert.Equal(400, Assert.Single(CustomReactorSpawns.Entry.ReactorSpawnSettings).TargetWardenObjectiveID);

        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured only around Start and then restored.
        Console.SetOut(output);
        new StartMainGame().Start();
        Console.SetOut(console);
        Assert.DoesNotContain("ECP INITIATED!", output.ToString());
        Assert.Same(Level.ShippedAlarms, CoreMain.CustomAlarmManager);
    }

    [Fact]
    public void WithNoDataFolderBothStillStartAndHoldNothing()
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        // A fresh GUID path under the temp folder, so the folder passed to the host cannot already
        // exist.
        start.ArgumentList.Add(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
        using Process host = Process.Start(start);
        string output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();

        Assert.Equal(0, host.ExitCode);
        Assert.Contains("[Message:LCReactor] ECP INITIATED!", output);
        Assert.Contains("[Error:LCReactor] ECP Does not exist! cannot load Data", output);
        Assert.Contains("[Error:CRS]", output);
        Assert.DoesNotContain("Successfully loaded", output);
    }
}
