// Stand-in for the PeerConnection of Microsoft.MixedReality.WebRTC: there is no media or network
// transport here. Offers and answers are SDP text written from the connection's own transceivers,
// each section gathers one host candidate, and a connection that holds its local and its remote
// description and at least one of the remote peer's candidates counts as connected.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Microsoft.MixedReality.WebRTC
{
    public enum MediaKind { Audio, Video }

    public enum SdpMessageType { Offer, Answer }

    /// <summary>
    /// The library's IceConnectionState has more states than these two; this stub only ever raises
    /// Connected and Closed.
    /// </summary>
    public enum IceConnectionState { Connected, Closed }

    public class SdpMessage
    {
        public SdpMessageType Type;
        public string Content;
    }

    public class IceCandidate
    {
        public string SdpMid;
        public int SdpMlineIndex;
        public string Content;
    }

    public class IceServer
    {
        public List<string> Urls = new List<string>();
    }

    public class PeerConnectionConfiguration
    {
        public List<IceServer> IceServers = new List<IceServer>();
    }

    public class Transceiver
    {
        /// <summary>
        /// The library's Direction also offers Inactive, SendOnly and ReceiveOnly; this stub has
        /// just SendReceive.
        /// </summary>
        public enum Direction { SendReceive }

        internal string Kind;
        public LocalVideoTrack LocalVideoTrack { get; set; }
        public LocalAudioTrack LocalAudioTrack { get; set; }
        public Direction DesiredDirection { get; set; }
    }

    public class PeerConnection
    {
        private readonly object sync = new object();
        private readonly List<Transceiver> transceivers = new List<Transceiver>();
        private readonly List<IceCandidate> candidates = new List<IceCandidate>();
        private SdpMessage local, remote;
        private bool connected;

        public event Action<SdpMessage> LocalSdpReadytoSend;
        public event Action<IceCandidate> IceCandidateReadytoSend;
        public event Action Connected;
        public event Action<IceConnectionState> IceStateChanged;
        public event Action<RemoteVideoTrack> VideoTrackAdded;

        /// <summary>
        /// The configuration, including its ICE servers, is ignored and nothing is set up, whereas
        /// the library creates its native connection from this configuration.
        /// </summary>
        public Task InitializeAsync(PeerConnectionConfiguration config)
        {
            return Task.CompletedTask;
        }

        public Transceiver AddTransceiver(MediaKind kind)
        {
            var transceiver = new Transceiver { Kind = kind.ToString().ToLowerInvariant() };
            lock (sync) transceivers.Add(transceiver);
            return transceiver;
        }

        public bool CreateOffer()
        {
            lock (sync) return SetLocal(SdpMessageType.Offer, transceivers.Select(t => (t.Kind, t)));
        }

        /// <summary>Answers the remote offer section by section, each with a free own transceiver of its kind.</summary>
        public bool CreateAnswer()
        {
            lock (sync)
            {
                if (remote == null || remote.Type != SdpMessageType.Offer) return false;
                var free = new List<Transceiver>(transceivers);
                return SetLocal(SdpMessageType.Answer, Sections(remote.Content).Select(s =>
                {
                    var own = free.FirstOrDefault(t => t.Kind == s.kind);
                    free.Remove(own);
                    return (s.kind, own);
                }));
            }
        }

        public Task SetRemoteDescriptionAsync(SdpMessage message)
        {
            lock (sync)
            {
                remote = message;
                CheckConnected();
            }
            return Task.CompletedTask;
        }

        public void AddIceCandidate(IceCandidate candidate)
        {
            lock (sync)
            {
                candidates.Add(candidate);
                CheckConnected();
            }
        }

        /// <summary>Ends the connection: its descriptions and the remote candidates are dropped.</summary>
        public void Close()
        {
            lock (sync)
            {
                local = remote = null;
                candidates.Clear();
                if (connected) IceStateChanged?.Invoke(IceConnectionState.Closed);
                connected = false;
            }
        }

        private bool SetLocal(SdpMessageType type, IEnumerable<(string kind, Transceiver own)> sections)
        {
            var sdp = new StringBuilder("v=0\r\no=- 0 0 IN IP4 127.0.0.1\r\ns=-\r\nt=0 0\r\n");
            int mid = 0;
            foreach (var (kind, own) in sections)
            {
                sdp.Append($"m={kind} 9 UDP/TLS/RTP/SAVPF 96\r\na=mid:{mid++}\r\n");
                // Any section that has its own transceiver is written as sendrecv regardless of
                // DesiredDirection, whereas the library negotiates the transceiver's desired
                // direction.
                sdp.Append(own == null ? "a=inactive\r\n" : "a=sendrecv\r\n");
                string track = own?.LocalVideoTrack?.Name ?? own?.LocalAudioTrack?.Name;
                if (track != null) sdp.Append($"a=msid:- {track}\r\n");
            }
            var message = new SdpMessage { Type = type, Content = sdp.ToString() };
            local = message;
            Task.Run(() =>
            {
                LocalSdpReadytoSend?.Invoke(message);
                for (int i = 0; i < mid; i++)
                    IceCandidateReadytoSend?.Invoke(new IceCandidate { SdpMid = i.ToString(), SdpMlineIndex = i, Content = $"candidate:{i} 1 udp 2122260223 127.0.0.1 9 typ host" });
            });
            CheckConnected();
            return true;
        }

        private void CheckConnected()
        {
            if (connected || local == null || remote == null || candidates.Count == 0) return;
            connected = true;
            IceStateChanged?.Invoke(IceConnectionState.Connected);
            Connected?.Invoke();
            foreach (var section in Sections(remote.Content))
            {
                if (section.kind == "video" && (section.direction == "sendrecv" || section.direction == "sendonly"))
                    VideoTrackAdded?.Invoke(new RemoteVideoTrack());
            }
        }

        /// <summary>The m= sections of an SDP text, each with its kind and direction (sendrecv when none is given).</summary>
        private static List<(string kind, string direction)> Sections(string sdp)
        {
            var sections = new List<(string kind, string direction)>();
            foreach (var line in sdp.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (line.StartsWith("m="))
                    sections.Add((line.Substring(2).Split(' ')[0], "sendrecv"));
                else if (sections.Count > 0 && (line == "a=sendrecv" || line == "a=sendonly" || line == "a=recvonly" || line == "a=inactive"))
                    sections[sections.Count - 1] = (sections[sections.Count - 1].kind, line.Substring(2));
            }
            return sections;
        }
    }
}
