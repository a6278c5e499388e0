// Stand-in for the media sources and tracks of Microsoft.MixedReality.WebRTC: there is no camera
// or microphone here, so the device sources list no device, no frame ever arrives, and disposing
// a source or a track has nothing to release.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.MixedReality.WebRTC
{
    public struct VideoCaptureDevice
    {
        public string id;
        public string name;
    }

    public class VideoTrackSource
    {
        public void Dispose()
        {
        }
    }

    public class AudioTrackSource
    {
        public void Dispose()
        {
        }
    }

    public class DeviceVideoTrackSource : VideoTrackSource
    {
        public static Task<IReadOnlyList<VideoCaptureDevice>> GetCaptureDevicesAsync()
        {
            return Task.FromResult<IReadOnlyList<VideoCaptureDevice>>(new VideoCaptureDevice[0]);
        }

        public static Task<DeviceVideoTrackSource> CreateAsync()
        {
            return Task.FromResult(new DeviceVideoTrackSource());
        }
    }

    public class DeviceAudioTrackSource : AudioTrackSource
    {
        public static Task<DeviceAudioTrackSource> CreateAsync()
        {
            return Task.FromResult(new DeviceAudioTrackSource());
        }
    }

    public class LocalVideoTrackInitConfig
    {
        public string trackName;
    }

    public class LocalAudioTrackInitConfig
    {
        public string trackName;
    }

    public class LocalVideoTrack
    {
        internal string Name;

        public void Dispose()
        {
        }

        /// <summary>
        /// The source is ignored and the track only keeps its name, whereas in the library the
        /// track is fed frames by the given source.
        /// </summary>
        public static LocalVideoTrack CreateFromSource(VideoTrackSource source, LocalVideoTrackInitConfig initConfig)
        {
            return new LocalVideoTrack { Name = initConfig.trackName };
        }
    }

    public class LocalAudioTrack
    {
        internal string Name;

        public void Dispose()
        {
        }

        public static LocalAudioTrack CreateFromSource(AudioTrackSource source, LocalAudioTrackInitConfig initConfig)
        {
            return new LocalAudioTrack { Name = initConfig.trackName };
        }
    }

    public struct I420AVideoFrame
    {
    }

    public class RemoteVideoTrack
    {
#pragma warning disable CS0067 // no media arrives here
        public event System.Action<I420AVideoFrame> I420AVideoFrameReady;
#pragma warning restore CS0067
    }
}
