using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class ProgramTests
{
    static readonly string Built = AppContext.BaseDirectory;

    // Runs the built program in folder with input piped in; returns what it printed once it ended.
    static string Run(string folder, string input)
    {
        var info = new ProcessStartInfo("dotnet", Built + "ConsoleApplication1.dll") { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true };
        using var program = Process.Start(info);
        program.StandardInput.Write(input);
        program.StandardInput.Close();
        return program.StandardOutput.ReadToEnd();
    }

    [Fact]
    public void OtherFileEndsProgram() =>
        Assert.Contains("Can only suse .jj or .jjt files", Run(Built, "notes.txt\n"));

    [Fact]
    public void MissingIniEndsProgram() =>
        Assert.Contains("Failed to read helperIni", Run(Directory.CreateTempSubdirectory().FullName, ""));
}
