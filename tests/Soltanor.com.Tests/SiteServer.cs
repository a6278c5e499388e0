/*
 * Starts the Node stub server on a free local port and waits until it accepts connections. It then
 * writes the server's URL into the program's settings, so every screen talks to it. The "site"
 * collection shares one instance across the test classes, and disposing it kills the node process.
 * Parallel test runs are switched off for the whole assembly because the settings and the server
 * are shared. Static helpers set the login, open Form2 on a screen, walk control trees and raise
 * clicks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Soltanor.com.Tests
{
    /// <summary>Runs stubs/server on a free port and points the program's settings at it.</summary>
    public sealed class SiteServer : IDisposable
    {
        private readonly Process node;

        public SiteServer()
        {
            // Port 0 lets the system choose a free port; the listener is stopped straight away so
            // that node can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var start = new ProcessStartInfo("node", "server.js")
            {
                WorkingDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/server"),
                UseShellExecute = false,
            };
            start.EnvironmentVariables["PORT"] = port.ToString();
            node = Process.Start(start);
            // Polls up to 100 times with 100 ms between tries, about ten seconds in all, before
            // giving up with a TimeoutException.
            for (int i = 0; !Listening(port); i++)
            {
                if (i == 100) throw new TimeoutException("stubs/server did not start");
                Thread.Sleep(100);
            }
            // The trailing slash matters: ScreenTests strips exactly this prefix from image URLs.
            Properties.Settings.Default.site = "http://127.0.0.1:" + port + "/";
        }

        private static bool Listening(int port)
        {
            try
            {
                // A successful connect is the only readiness signal, and the probe connection is
                // closed at once.
                new TcpClient("127.0.0.1", port).Close();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>Logs in as a member of stubs/server/data.json.</summary>
        public static void LogIn(string uid, string key, string pass)
        {
            // Settings are static, so these values stay in force for later tests until another
            // login replaces them.
            Properties.Settings.Default.uid = uid;
            Properties.Settings.Default.key = key;
            Properties.Settings.Default.pass = pass;
        }

        /// <summary>Opens the main window and clicks the button of one of its screens.</summary>
        public static Control Open(string button)
        {
            var main = new Form2();
            main.Show();
            ((Button)main.Controls.Find(button, true)[0]).PerformClick();
            // Single throws unless the click left exactly one control in panel1.
            return main.Controls.Find("panel1", true)[0].Controls.Cast<Control>().Single();
        }

        public static IEnumerable<Control> All(Control control)
        {
            // Yields the controls in pre-order, each followed by its descendants: a panel holding
            // label A and then a subpanel with label B gives A, subpanel, B.
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        public static string[] Texts(Control control)
        {
            // Only labels are kept, in that same depth-first order.
            return All(control).OfType<Label>().Select(l => l.Text).ToArray();
        }

        /// <summary>Raises a control's Click as a user's click does.</summary>
        public static void Click(Control control)
        {
            // Reflection is needed because OnClick is protected; this works for any control, while
            // PerformClick exists only on button-like controls.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        public void Dispose()
        {
            // xUnit calls this once, after every class in the collection has finished.
            node.Kill();
        }
    }

    /// <summary>
    /// Ties the name "site" used by the test classes to this fixture, so xUnit creates one
    /// SiteServer for all of them and disposes it afterwards.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteServer>
    {
    }
}
