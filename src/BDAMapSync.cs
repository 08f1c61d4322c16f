using System;
using System.IO.Pipes;

namespace ChannelAddIn
{
    // Sends the service id of each tuned channel to the tuner's BDA filter.
    public class BDAMapSync
    {
        NamedPipeClientStream pipe;

        public void OpenPipes()
        {
            pipe = new NamedPipeClientStream(".", "BDAMapSync", PipeDirection.Out);
            try
            {
                pipe.Connect(1000);
            }
            catch (TimeoutException)
            {
                // No filter: the add-in still loads and sends nothing.
                pipe = null;
            }
        }

        public void ClosePipes()
        {
            if (pipe != null) pipe.Close();
        }

        public void SendChannelServiceID(UInt16 uServiceID)
        {
            if (pipe == null) return;
            pipe.Write(new byte[] { (byte)uServiceID, (byte)(uServiceID >> 8) }, 0, 2);
        }
    }
}
