// Stand-in for the MediaState library over Media Center's media status (MSAS) events.
using System.Threading;

namespace Microsoft.MediaCenter.Samples.MediaState
{
    public class MediaStatusValue
    {
        public int Int;
    }

    public class MediaStatusEventArgs
    {
        public string Tag;
        public MediaStatusValue Value;
    }

    public class MediaState
    {
        static MSASEventHandler connected;
        static readonly ManualResetEvent anyConnected = new ManualResetEvent(false);

        public delegate void MSASEventHandler(object state, MediaStatusEventArgs args);

        public event MSASEventHandler OnMSASEvent;

        public void Connect()
        {
            connected += OnMSASEvent;
            anyConnected.Set();
        }

        // Raises a media status event on every connected MediaState, once one has connected.
        public static void Raise(string tag, int value)
        {
            anyConnected.WaitOne();
            connected(null, new MediaStatusEventArgs { Tag = tag, Value = new MediaStatusValue { Int = value } });
        }
    }
}
