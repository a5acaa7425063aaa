/*
 * Cuts a stream of received text into frames marked by a start and an end character, '$' and '%'
 * unless others are given. Each frame goes to the registered KnowFrame handlers in the order they
 * were added. Text that arrives in pieces waits in buf until its end character comes, and
 * FrameToSend wraps outgoing text with the same marks.
 */
using System.Collections.Generic;
using System.Threading;
using System;
namespace WellaVio.Net.Frames
{
    //Type Handler
    public class FramesServer : List< KnowFrame >
    {
        private char SOF; //Start of frame
        private char EOF; //End of frame
        public FramesServer(char sof, char eof) { SOF = sof; EOF = eof; }
        public FramesServer() : this('$', '%') { }

        public void AddFrameType(KnowFrame frame) { this.Add(frame); }

        #region Receptor
        private string buf = "";
        public void BufferReceived(string s) {
            buf += s;
            // Loops because one received piece can complete several frames.
            while (DetectFrame())
                Thread.Sleep(1);
        }
        private bool DetectFrame()
        {
            int isof = buf.IndexOf(SOF);
            if (isof < 0)
                return false; 
            buf = buf.Substring(isof); //Remove tudo o que está antes do SOF, includes sof
            int ieof = buf.IndexOf(EOF);
            if (ieof < 0)
                return false;
            // Example: buf "xx$abc%$d" is first cut to "$abc%$d"; the frame is then "abc", and
            // "$d" stays for the next call.
            string frame = buf.Substring(1, ieof-1); //get from after SOF and before EOF excludes sof and eof
            buf = buf.Substring(ieof+1); //Remove Frame do Buffer
            Debug.WriteTcpCommunications("TCP frame receive: " + frame);
            FrameReceived(frame);
            return true;
        }
        #endregion

        #region Leitor
        private void FrameReceived(string msg) {
            foreach (KnowFrame type in this)
            {
                // The first handler that returns true stops the search; if none does, the frame is
                // not handled.
                if(type.HandleFrame(msg))
                    break;
            }
        }
        #endregion

        #region Escritor
        public string FrameToSend(string Frame)
        {
            Debug.WriteTcpCommunications("TCP frame send: " + Frame);

            return SOF + Frame + EOF;
        }
        #endregion

        #region Teste
        internal static void GetBufferReceived(string s)
        {
            // A new server has no handlers, so frames are detected and passed to Debug but not
            // handled.
            var f = new FramesServer();
            f.BufferReceived(s);
        }
        #endregion
    }
}
