/*
 * Opens a Windows Forms window that joins a group video call. It creates the local webcam and
 * microphone tracks once, connects to a Socket.IO signaling server and subscribes to a room under
 * a random 10-character id. For each other member it keeps one WebRTC peer connection, stored with
 * that member's id in the parallel peers and peerIds lists. An existing member learns of a
 * newcomer through "new user", signals "newUserStart", creates a connection and sends the offer;
 * the newcomer creates its connection on "newUserStart" and answers over "sdp", while ICE
 * candidates travel addressed by the same ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.MixedReality.WebRTC;
using Newtonsoft.Json.Linq;
using Quobject.SocketIoClientDotNet.Client;
namespace Soltanor.com
{
    /// <summary>
    /// The sources, tracks and transceivers are static, so every instance of this form shares them,
    /// and a later call to Go replaces what an earlier one stored.
    /// </summary>
    public class VideoCallGroup3 : Form
    {
        private static PictureBox _picBox;
        private const int VIDEO_INITIAL_WIDTH = 640;
        private const int VIDEO_INITIAL_HEIGHT = 480;
        const string ffmpegLibFullPath = @"C:\Users\demo\Downloads\ffmpeg-master-latest-win64-gpl\ffmpeg-master-latest-win64-gpl\bin";
        private static Microsoft.Extensions.Logging.ILogger logger = NullLogger.Instance;
        private static Form _form;
        /// <summary>
        /// Parallel to peers: entry i here is the remote id for the connection at index i
        /// there. Both lists are always appended together, so the indexes stay aligned.
        /// </summary>
        public List<string> peerIds = new List<string>();
        public List<Task<PeerConnection>> peers = new List<Task<PeerConnection>>();
        private static AudioTrackSource microphoneSource;
        private static VideoTrackSource webcamSource;
        private static Transceiver audioTransceiver;
        private static Transceiver videoTransceiver;
        private static LocalAudioTrack localAudioTrack;
        private static LocalVideoTrack localVideoTrack;
        private Socket socket;
        private System.ComponentModel.IContainer components;

        async Task Go(string room, List<Task<PeerConnection>> peers, List<string> peerIds)
        {
            try
            {
                // Listing the capture devices only writes them to the console; if it fails, the
                // message is printed and setup carries on.
                foreach (var device in await DeviceVideoTrackSource.GetCaptureDevicesAsync())
                {
                    Console.WriteLine($"Found webcam {device.name} (id: {device.id})");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            // Sources and tracks are static and created once. Every peer connection made by
            // CreatePeerConnection sends these same local tracks.
            webcamSource = await DeviceVideoTrackSource.CreateAsync();
            var videoTrackConfig = new LocalVideoTrackInitConfig
            {
                trackName = "webcam_track"
            };
            localVideoTrack = LocalVideoTrack.CreateFromSource(webcamSource, videoTrackConfig);

            microphoneSource = await DeviceAudioTrackSource.CreateAsync();
            var audioTrackConfig = new LocalAudioTrackInitConfig
            {
                trackName = "microphone_track",
            };
            localAudioTrack = LocalAudioTrack.CreateFromSource(microphoneSource, audioTrackConfig);
            string[] dessert = { "Cupcake", "Cake", "Candy" };
            var options = new Quobject.SocketIoClientDotNet.Client.IO.Options();
            options.Path = "/web_socket_video_android_group";
            // The server address comes from the application settings, and the Socket.IO path
            // selects the group video endpoint on that server.
            var uri = new Uri(Properties.Settings.Default.site);
            socket = Quobject.SocketIoClientDotNet.Client.IO.Socket(uri, options);           
            // Random 64-byte array with cryptographically secure generator
            string secureRandomString;
            using (var rng = new RNGCryptoServiceProvider())
            {
                byte[] bytes = new byte[64];
                rng.GetBytes(bytes);
                // Base64 turns the 64 bytes into 88 characters, because 64 bytes make 22 groups of
                // up to 3 and each group gives 4 characters.
                secureRandomString = Convert.ToBase64String(bytes);
                Console.WriteLine("Secure random string: {0}", secureRandomString);
            }
            // Only the first 10 characters are kept. They become this client's id in every message
            // it sends and the value other members address it by.
            secureRandomString = secureRandomString.Substring(0, 10);
            // MessageBox.Show is modal, so the "subscribe" message below is not sent until the
            // user closes the box showing the id.
            MessageBox.Show(secureRandomString);
            JObject obj = new JObject();
            obj.Add("room", room);
            obj.Add("socketId", secureRandomString);
            // Subscribing announces this client to the room under its id. The handlers are
            // registered after this call.
            socket.Emit("subscribe", obj);            
            // Sends this client's offer or answer to the peer with id "to".
            void SendSdp(SdpMessage sdpMessage, string to)
            {
                JObject obj_desc = new JObject();
                JObject obj_sub_desc = new JObject();
                obj_sub_desc.Add("type", sdpMessage.Type == SdpMessageType.Offer ? "offer" : "answer");
                obj_sub_desc.Add("sdp", sdpMessage.Content);
                obj_desc.Add("action", "sdp");
                obj_desc.Add("room", room);
                obj_desc.Add("sender", secureRandomString);
                obj_desc.Add("to", to);
                obj_desc.Add("description", obj_sub_desc);
                socket.Emit("sdp", obj_desc);
            }
            // Sends a local ICE candidate to the peer with id "to", in the form that the
            // "ice candidates" handler below reads.
            void SendIce(IceCandidate candidate, string to)
            {
                JObject obj_cand = new JObject();
                JObject obj_sub_cand = new JObject();
                obj_sub_cand.Add("candidate", candidate.Content);
                obj_sub_cand.Add("sdpMid", candidate.SdpMid);
                obj_sub_cand.Add("sdpMLineIndex", candidate.SdpMlineIndex);
                obj_cand.Add("room", room);
                obj_cand.Add("sender", secureRandomString);
                obj_cand.Add("to", to);
                obj_cand.Add("candidate", obj_sub_cand);
                socket.Emit("ice candidates", obj_cand);
            }
            // The newcomer only creates the connection here. The offer arrives later through the
            // "sdp" event from the peer that sent newUserStart, and the answer goes back to it.
            socket.On("newUserStart", (data) => {
                // The sender is the existing member that will make the offer, so the new
                // connection is filed under its id.
                string sender = (string)JObject.Parse(data.ToString()).SelectToken("sender");
                var newPeer = CreatePeerConnection(dessert, sender);
                // Result waits until CreatePeerConnection finishes initializing. These handlers
                // are what send this side's answer and candidates back to the offering member.
                newPeer.Result.LocalSdpReadytoSend += sdpMessage => SendSdp(sdpMessage, sender);
                newPeer.Result.IceCandidateReadytoSend += candidate => SendIce(candidate, sender);
                peers.Add(newPeer);
                peerIds.Add(sender);
            });
            // Runs on an existing member when someone joins. It tells the newcomer, by its
            // socketId, to get ready and then starts the offer from this side.
            socket.On("new user", (data) => {
                JObject jdata = JObject.Parse(data.ToString());
                var to = (string)jdata.SelectToken("socketId");
                JObject obj_nu = new JObject();
                obj_nu.Add("to", to);
                obj_nu.Add("sender", secureRandomString);
                socket.Emit("newUserStart", obj_nu);
                // The connection is added to both lists before the loop, so the loop below finds
                // it at the last index.
                var newPeer = CreatePeerConnection(dessert, to);
                peers.Add(newPeer);
                peerIds.Add(to);
                int y = 0;
                // y walks peerIds in step with peers to find the connection for this id.
                // If an id appears twice, every matching connection is acted on.
                foreach (Task<PeerConnection> peer in peers)
                {
                    if (peerIds[y].Equals(to))
                    {
                        // Result blocks this socket callback until CreatePeerConnection has finished
                        // initializing the connection. The offer is raised on another thread, so
                        // the handlers are attached before it is created.
                        peer.Result.LocalSdpReadytoSend += sdpMessage => SendSdp(sdpMessage, to);
                        peer.Result.IceCandidateReadytoSend += candidate => SendIce(candidate, to);
                        peer.Result.CreateOffer();
                    }
                    y++;
                }
            });
            socket.On("chat", (data) => {
            });
            socket.On("ice candidates", async (data) => {
                JObject jdata = JObject.Parse(data.ToString());
                // Messages without a "candidate" field are ignored.
                if (jdata.ContainsKey("candidate"))
                {
                    JObject jobj2 = JObject.Parse(jdata.SelectToken("candidate").ToString());
                    var index = jobj2?.SelectToken("sdpMLineIndex");
                    var candidateContent = jobj2?.SelectToken("candidate");
                    var mid = jobj2?.SelectToken("sdpMid");
                    var sender = (string)jdata.SelectToken("sender");
                    int x = 0;
                    // The three fields are read under the same names that SendIce writes, and
                    // sdpMLineIndex is cast to int.
                    IceCandidate iceCandidate = new IceCandidate() { SdpMlineIndex = (int)index, SdpMid = (string)mid, Content = (string)candidateContent };
                    foreach (var peer in peers)
                    {
                        // A candidate whose sender matches no entry in peerIds is not applied to
                        // any connection.
                        if (peerIds[x].Equals(sender))
                        {
                            peer.Result.AddIceCandidate(iceCandidate);
                        }
                        x++;
                    }
                }
            });
            socket.On("sdp", async (data) => {
                JObject jdata = JObject.Parse(data.ToString());
                JObject jobj = JObject.Parse(jdata.SelectToken("description").ToString());
                var sender = (string)jdata.SelectToken("sender");
                SdpMessage sessiondesc;
                // Only the exact type "offer" gives an Offer, and any other type is treated as an
                // Answer. For example, {"type":"answer","sdp":"..."} from a peer that received
                // this side's offer completes that connection.
                if ("offer".Equals((string)jobj.SelectToken("type")))
                {
                    sessiondesc = new SdpMessage()
                    {
                        Type = SdpMessageType.Offer,
                        Content = jobj.SelectToken("sdp").ToString()
                    };
                }
                else
                {
                    sessiondesc = new SdpMessage()
                    {
                        Type = SdpMessageType.Answer,
                        Content = jobj.SelectToken("sdp").ToString()
                    };
                }
                int x = 0;
                foreach (var peer in peers)
                {
                    if (peerIds[x].Equals(sender))
                    {
                        // The remote offer must be applied before CreateAnswer can build a
                        // matching answer. That answer is raised through LocalSdpReadytoSend,
                        // which the "newUserStart" handler wired to SendSdp for this sender.
                        await peer.Result.SetRemoteDescriptionAsync(sessiondesc);
                        if ("offer".Equals((string)jobj.SelectToken("type")))
                        {
                            peer.Result.CreateAnswer();
                        }
                    }
                    x++;
                }
            });
        }
        public VideoCallGroup3(string room)
        {
            InitializeComponent();
            // Go is not awaited. The constructor returns once Go reaches its first await, and
            // device setup and signaling go on after the form exists.
            Go(room, peers, peerIds);
        }
        static async Task<PeerConnection> CreatePeerConnection(string[] args, string remoteId)
        {
            // Flags are looked up in args. Without them the connection gets one video and one
            // audio transceiver; a matching flag adds one more transceiver of that kind.
            bool needVideo = Array.Exists(args, arg => arg == "-v" || arg == "--video");
            bool needAudio = Array.Exists(args, arg => arg == "-a" || arg == "--audio");
            var pc_own = new PeerConnection();
            var config = new PeerConnectionConfiguration
            {
                IceServers = new List<IceServer> {
                    new IceServer{ Urls = { "stun:stun.l.google.com:19302" } }
                }
            };
            // The connection must be initialized with the STUN server before transceivers can be
            // added to it.
            await pc_own.InitializeAsync(config);
            // The static transceiver fields are overwritten on each call, so afterwards they hold
            // those of the most recently created connection.
            videoTransceiver = pc_own.AddTransceiver(MediaKind.Video);
            // Every connection is given the same shared local tracks, so one webcam and one
            // microphone feed all peers.
            videoTransceiver.LocalVideoTrack = localVideoTrack;
            videoTransceiver.DesiredDirection = Transceiver.Direction.SendReceive;
            audioTransceiver = pc_own.AddTransceiver(MediaKind.Audio);
            audioTransceiver.LocalAudioTrack = localAudioTrack;
            audioTransceiver.DesiredDirection = Transceiver.Direction.SendReceive;
            if (needVideo)
            {
                Console.WriteLine($"Opening local webcam...");
                videoTransceiver = pc_own.AddTransceiver(MediaKind.Video);
                videoTransceiver.DesiredDirection = Transceiver.Direction.SendReceive;
                videoTransceiver.LocalVideoTrack = localVideoTrack;
            }

            if (needAudio)
            {
                Console.WriteLine($"Opening local microphone...");
                audioTransceiver = pc_own.AddTransceiver(MediaKind.Audio);
                audioTransceiver.DesiredDirection = Transceiver.Direction.SendReceive;
                audioTransceiver.LocalAudioTrack = localAudioTrack;
            }
            pc_own.Connected += () => {
                Console.WriteLine("PeerConnection: connected.");
            };
            pc_own.IceStateChanged += (IceConnectionState newState) => {
                Console.WriteLine($"ICE state: {newState}");
            };
            // numFrames is captured by the closures, so each connection keeps its own count across
            // all its remote video tracks.
            int numFrames = 0;
            pc_own.VideoTrackAdded += (RemoteVideoTrack track) => {
                track.I420AVideoFrameReady += (I420AVideoFrame frame) => {
                    // A line is printed only on every 60th frame, for example at frames 60 and
                    // 120, and not at 1 through 59.
                    if ((++numFrames % 60) == 0) // limit printing
                    {
                        Console.WriteLine($"Received video frames: {numFrames}");
                    }
                };
            };
            return pc_own;
        }
        protected override void Dispose(bool disposing)
        {
            // components is the designer container created in InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                // Closing the call leaves the room and releases the connections, the local tracks
                // and the devices.
                socket?.Close();
                foreach (var peer in peers)
                {
                    // Result waits for any connection that is still being created, and then closes
                    // it.
                    peer.Result.Close();
                }
                localAudioTrack?.Dispose();
                localVideoTrack?.Dispose();
                microphoneSource?.Dispose();
                webcamSource?.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Text = "VideoCallGroup3";
        }
    }
}
