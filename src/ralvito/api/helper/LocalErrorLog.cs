/*
 * Appends a timestamped entry to a log file, creating its folder first. The entry holds the local
 * time, level and category, then the message, then the exception text. Writes go through one lock,
 * and any failure is swallowed, so this method never throws to its caller.
 */
namespace ralvito.api.helper;

using Microsoft.Extensions.Logging;
using System;
using System.IO;

public static class LocalErrorLog
{
    private static readonly object Sync = new object();

    public static void Write(
        string logFile,
        LogLevel level,
        string category,
        string message,
        Exception exception = null)
    {
        try
        {
            var directory = Path.GetDirectoryName(logFile);

            if (!string.IsNullOrWhiteSpace(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // The lock is shared by every file, so concurrent writers in this process cannot
            // interleave their entries.
            lock (Sync)
            {
                File.AppendAllText(
                    logFile,
                    $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}] {level} {category}{Environment.NewLine}" +
                    $"{message}{Environment.NewLine}" +
                    $"{exception}{Environment.NewLine}{Environment.NewLine}");
            }
        }
        catch
        {
        }
    }
}
