// Runs the built example host (Host.dll beside the test assembly) as a child process with a command script on its
// standard input and its own save folder, and returns what it printed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

static class HostRun
{
    static readonly List<string> made = new List<string>();

    public static string NewDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "hostrun-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        made.Add(dir);
        return dir;
    }

    // Deletes the save folders made so far.
    public static void Clean()
    {
        foreach (string dir in made)
        {
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
        made.Clear();
    }

    // The checkout: the folder above the test assembly that holds stubs/.
    public static string RepoRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "stubs")))
        {
            dir = dir.Parent;
        }
        return dir.FullName;
    }

    public static string Run(string script, string saveDir = null, string hostMap = null, int timeoutSeconds = 180)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        start.Environment["PERSISTENT_DATA_PATH"] = saveDir ?? NewDir();
        start.Environment.Remove("WWW_HOST_MAP");
        if (hostMap != null)
        {
            start.Environment["WWW_HOST_MAP"] = hostMap;
        }
        using (var host = Process.Start(start))
        {
            var output = host.StandardOutput.ReadToEndAsync();
            var errors = host.StandardError.ReadToEndAsync();
            host.StandardInput.Write(script.Replace("\r", ""));
            host.StandardInput.Close();
            if (!host.WaitForExit(timeoutSeconds * 1000))
            {
                host.Kill(true);
                throw new TimeoutException("host did not end in " + timeoutSeconds + " s:\n" + output.Result);
            }
            host.WaitForExit();
            return output.Result + errors.Result;
        }
    }

    // The printed lines that start with the prefix.
    public static string[] Lines(string output, string prefix)
    {
        return output.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith(prefix, StringComparison.Ordinal)).ToArray();
    }

    // The output after the last occurrence of the marker (e.g. the last "screen" listing).
    public static string After(string output, string marker)
    {
        int i = output.LastIndexOf(marker, StringComparison.Ordinal);
        return i < 0 ? "" : output.Substring(i);
    }
}
