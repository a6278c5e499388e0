using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Quobject.SocketIoClientDotNet.Client;
using Xunit;

namespace Soltanor.com.Tests
{
    [Collection("site")]
    public class VideoCallTests
    {
        [Fact]
        public void TwoMembersInARoomConnectToEachOther()
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(TextWriter.Synchronized(output));
            // A member already in the room sees who joins; each joins once the one before is in.
            var joined = new BlockingCollection<string>();
            var connected = new ManualResetEventSlim();
            var observer = IO.Socket(new Uri(Properties.Settings.Default.site), new IO.Options { Path = "/web_socket_video_android_group" });
            observer.On(Socket.EVENT_CONNECT, () => connected.Set());
            observer.On("new user", data => joined.Add((string)JObject.Parse(data.ToString())["socketId"]));
            var greeted = new BlockingCollection<string>();
            observer.On("newUserStart", data => greeted.Add((string)JObject.Parse(data.ToString())["sender"]));
            observer.Emit("subscribe", new JObject { { "room", "call" }, { "socketId", "observer" } });
            // Dismisses the message box with the client's id once it has stood a second, as a user
            // would: the socket library drops an emit made just as its connection opens.
            var shown = new List<Form>();
            var timer = new System.Windows.Forms.Timer { Interval = 1000 };
            timer.Tick += (s, e) =>
            {
                shown.ForEach(f => f.Close());
                shown = Application.OpenForms.Cast<Form>().Where(f => !(f is VideoCallGroup3)).ToList();
            };
            timer.Start();
            try
            {
                Assert.True(connected.Wait(20000));
                var first = new VideoCallGroup3("call");
                Assert.True(joined.TryTake(out string firstId, 20000));
                var second = new VideoCallGroup3("call");
                Assert.True(joined.TryTake(out string secondId, 20000));
                // An ICE message without a candidate is ignored.
                observer.Emit("ice candidates", new JObject { { "room", "call" }, { "sender", secondId }, { "to", firstId } });

                for (int i = 0; i < 200 && Regex.Matches(output.ToString(), "PeerConnection: connected").Count < 2; i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Equal(2, Regex.Matches(output.ToString(), "PeerConnection: connected").Count);
                Assert.Equal(new[] { secondId }, first.peerIds);
                Assert.Equal(new[] { firstId }, second.peerIds);

                // A closed call has left the room: only the other member greets a newcomer.
                first.Close();
                observer.Emit("subscribe", new JObject { { "room", "call" }, { "socketId", "late" } });
                Assert.True(greeted.TryTake(out string greeter, 20000));
                Assert.Equal(secondId, greeter);
                Assert.False(greeted.TryTake(out greeter, 1000));
            }
            finally
            {
                timer.Dispose();
                observer.Close();
                Console.SetOut(console);
            }
        }
    }
}
