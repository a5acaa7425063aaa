/*
 * Event data for a schedule block, made of two numeric identifiers with plain getters and setters.
 */
using System;

namespace WellaVio.Forms.Norlezo
{
    public class BlockArguments : EventArgs
    {
        private long vid;
        private long scheduleid;

        public long id
        {
            get => vid;
            set => vid = value;
        }
        public long ScheduleID
        {
            set => scheduleid = value;
            get => scheduleid;
        }
    }
}
