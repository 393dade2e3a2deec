using System;
using System.IO;
using System.Reflection;
using CynoTo.Handlers;
using Xunit;

// Tests change the process's working folder, so none run in parallel
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CynoTo.Tests
{
    /// <summary>
    /// A fresh temporary working folder that stands in for the system drive: the program's Windows
    /// paths resolve inside it, with backslashes kept inside the file names.
    /// </summary>
    public sealed class WorkingFolder : IDisposable
    {
        private readonly string previous = Environment.CurrentDirectory;
        public readonly string Root = Directory.CreateTempSubdirectory("cynoto-").FullName;
        public readonly TextLogger Logger = new TextLogger();

        public WorkingFolder()
        {
            Environment.CurrentDirectory = Root;
            Logger.logFilePath = Path.Combine(Root, "log.txt");
            // Windows' system drive root; Linux has none, so the working folder takes its place
            foreach (Type type in new[] { typeof(LegacyFileHelper), typeof(ConfigFileHelper) })
            {
                type.GetField("sysDrive", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "");
            }
        }

        public string PathOf(string windowsPath) => Path.Combine(Root, windowsPath);

        public void Write(string windowsPath, string text) => File.WriteAllText(PathOf(windowsPath), text);

        public string Read(string windowsPath) => File.ReadAllText(PathOf(windowsPath));

        public void Dispose()
        {
            Environment.CurrentDirectory = previous;
            Directory.Delete(Root, true);
        }
    }
}
