/*
 * Carries a Url and an EstablishmentUpdateUID as "UpdateServerConnection2|1|url|uid", written and
 * read in that order with Frm. Unlike FrameUpdateServerConnection, it has no constructor that
 * reads a frame.
 */
using System;
namespace WellaVio.Net.Frames
{
    public class FrameUpdateServerConnection2 : Frame
    {
        public static string Name = "UpdateServerConnection2";
        private static string Version = "1";

        public string Url { get; set; }
        public string EstablishmentUpdateUID { get; set; }
        public FrameUpdateServerConnection2()
        {
        }
        public FrameUpdateServerConnection2(string url, string establishmentUpdateUID)
        {
            Url = url;
            EstablishmentUpdateUID = establishmentUpdateUID;
        }
        public override object HandleFrame(string frame)
        {
            if (Frm.Extract(ref frame) != Name)
                return null;
            if (Frm.Extract(ref frame) != Version)
                return null;
            Url = Frm.ToStr(ref frame);
            EstablishmentUpdateUID = Frm.ToStr(ref frame);

            // The clone is shallow, and this instance also keeps the parsed Url and
            // EstablishmentUpdateUID.
            return this.MemberwiseClone();
        }
        public override string ToFrame()
        {
            return
                Name +
                '|' + Version +
                '|' + Frm.FromStr(Url) +
                '|' + Frm.FromStr(EstablishmentUpdateUID);
        }
    }
}
