/*
 * Tests the built console program from outside. Two tests pipe input into it and check what it
 * prints. One drives it inside a private tmux server, typing into its panes and polling them for
 * text, and expects each grammar to open a new window, numbered 1 then 2. That server is killed
 * even when a check fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

public class ProgramTests
{
    /// <summary>
    /// Root is four folders above the build output; tests/Calc.jj and stubs/ are read from there.
    /// </summary>
    static readonly string Built = AppContext.BaseDirectory, Root = Path.GetFullPath(Built + "../../../../");

    // Runs the built program in folder with input piped in; returns what it printed once it ended.
    static string Run(string folder, string input)
    {
        var info = new ProcessStartInfo("dotnet", Built + "ConsoleApplication1.dll") { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true };
        using var program = Process.Start(info);
        program.StandardInput.Write(input);
        // Closing input lets the program reach end of input instead of waiting for more.
        program.StandardInput.Close();
        return program.StandardOutput.ReadToEnd();
    }

    [Fact]
    public void OtherFileEndsProgram() =>
        Assert.Contains("Can only suse .jj or .jjt files", Run(Built, "notes.txt\n"));

    [Fact]
    public void MissingIniEndsProgram() =>
        Assert.Contains("Failed to read helperIni", Run(Directory.CreateTempSubdirectory().FullName, ""));

    // Runs tmux on a server of the tests' own, with stubs/ first on PATH; returns what it printed.
    static string Tmux(params string[] args)
    {
        var info = new ProcessStartInfo("tmux", ["-L", "ConsoleApplication1Tests", .. args]) { RedirectStandardOutput = true, RedirectStandardError = true };
        info.Environment["PATH"] = Root + "stubs:" + info.Environment["PATH"];
        using var tmux = Process.Start(info);
        return tmux.StandardOutput.ReadToEnd();
    }

    static void WaitFor(string window, string text)
    {
        // Polls up to 600 times at 200 ms, about two minutes, then asserts once more so a timeout
        // fails showing the pane text.
        for (int tries = 0; tries < 600 && !Tmux("capture-pane", "-p", "-t", window).Contains(text); tries++)
            Thread.Sleep(200);
        Assert.Contains(text, Tmux("capture-pane", "-p", "-t", window));
    }

    [Fact]
    public void GrammarsAreGeneratedCompiledAndRunInWindowsOfTheirOwn()
    {
        // The space in "my gr" makes the path need quoting.
        string work = Directory.CreateTempSubdirectory().FullName, folder = Path.Combine(work, "my gr");
        Directory.CreateDirectory(folder);
        File.Copy(Root + "tests/Calc.jj", Path.Combine(folder, "Calc.jj"));
        // The same grammar is copied as .jjt into the working folder, so the bare name Calc.jjt
        // typed later is found there.
        File.Copy(Root + "tests/Calc.jj", Path.Combine(work, "Calc.jjt"));
        File.Copy(Built + "helperIni.txt", Path.Combine(work, "helperIni.txt"));
        Tmux("new-session", "-d", "-s", "jj", "-x", "200", "-y", "50", "-c", work, "dotnet " + Built + "ConsoleApplication1.dll");
        try
        {
            WaitFor("jj:0", "DRAG .JJ OR .JJT HERE");
            // Sent quoted and with backslashes, as a path dragged into a Windows console looks.
            Tmux("send-keys", "-t", "jj:0", "\"" + folder.Replace('/', '\\') + "\\Calc.jj\"", "Enter");
            WaitFor("jj:1", "Parser generated successfully.");
            Tmux("send-keys", "-t", "jj:1", "2+3", "Enter");
            WaitFor("jj:1", "sum 5");
            WaitFor("jj:0", "process new file? y/n");
            Tmux("send-keys", "-t", "jj:0", "y");
            // The typed y stays on the prompt line, so the next prompt follows it directly.
            WaitFor("jj:0", "yDRAG .JJ OR .JJT HERE");
            Tmux("send-keys", "-t", "jj:0", "Calc.jjt", "Enter");
            WaitFor("jj:2", "Annotated grammar generated successfully");
            WaitFor("jj:2", "Parser generated successfully.");
            Tmux("send-keys", "-t", "jj:2", "4+5", "Enter");
            WaitFor("jj:2", "sum 9");
            Tmux("send-keys", "-t", "jj:0", "n");
            WaitFor("jj:0", "---end---");
        }
        finally
        {
            Tmux("kill-server");
        }
    }
}
