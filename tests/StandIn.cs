/*
 * Provides one SQL Server process shared by every test class in the "Database" collection. The
 * constructor probes the port from the SinapsisCnx connection string. If nothing answers, it walks
 * up from the test output folder to the stubs/SqlServer project, builds it, starts it over the
 * database folder, and polls until the port accepts connections. Dispose kills only a process this
 * fixture started itself, so a server that was already listening is left running.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Galsavel.Sinapsis.Data.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer) over database/ at the port of the
    /// SinapsisCnx connection string when nothing listens there yet, and stops it when the run
    /// ends.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        static readonly int Port = int.Parse(new SqlConnectionStringBuilder(
            ConfigurationManager.ConnectionStrings["SinapsisCnx"].ConnectionString).DataSource.Split(',')[1]);
        readonly Process _server;
        readonly StringBuilder _errors = new StringBuilder();

        public StandIn()
        {
            if (Listening())
                return;
            var root = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs one folder at a time until a parent holds stubs/SqlServer. TrimEnd drops the
            // trailing separator so that GetDirectoryName returns the parent and not the same
            // folder.
            while (!Directory.Exists(Path.Combine(root, "stubs", "SqlServer")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            var project = Path.Combine(root, "stubs", "SqlServer");
            // The build has to finish before the built dll is launched from its output folder,
            // hence the wait.
            Run("dotnet", $"build \"{project}\" -c Release -o \"{Path.Combine(project, "bin", "out")}\"").WaitForExit();
            _server = Run("dotnet", $"\"{Path.Combine(project, "bin", "out", "SqlServer.dll")}\" {Port} \"{Path.Combine(root, "database")}\"");
            // Polls every 100 ms up to 600 times, about a minute. If the port never opens, the
            // constructor returns anyway and the first test connection fails.
            for (int i = 0; i < 600 && !Listening(); i++)
            {
                // A server that quits during start-up reports the stderr lines that Run collected
                // from the build and the server.
                if (_server.HasExited)
                    throw new InvalidOperationException("The SQL Server stand-in stopped at start: " + _errors);
                Thread.Sleep(100);
            }
        }

        Process Run(string file, string args)
        {
            var info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            var process = Process.Start(info);
            process.OutputDataReceived += (s, e) => { };
            // Both streams are read asynchronously so that a full pipe cannot stall the child.
            // Only stderr is kept, under a lock because these handlers run on other threads.
            process.ErrorDataReceived += (s, e) => { lock (_errors) _errors.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        static bool Listening()
        {
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect("127.0.0.1", Port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            if (_server != null && !_server.HasExited)
                _server.Kill();
        }
    }

    /// <summary>
    /// xUnit creates one StandIn for all classes marked [Collection("Database")], disposes it after
    /// the last of them, and does not run those classes in parallel with each other.
    /// </summary>
    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<StandIn>
    {
    }
}
