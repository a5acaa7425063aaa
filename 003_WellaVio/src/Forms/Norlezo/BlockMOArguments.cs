/*
 * Event data for a schedule block that carries a task text, a schedule identifier, and begin and
 * end times. Nothing in it checks that the end comes after the begin.
 */
using System;

namespace WellaVio.Forms.Norlezo
{
    public class BlockMOArguments : EventArgs
    {
        private DateTime vhour_begin;
        private DateTime vhour_end;
        private string vtask;
        private long _scheduleid;

        public string Task
        {
            get => vtask;
            set => vtask = value;
        }
        public long ScheduleID
        {
            get => _scheduleid;
            set => _scheduleid = value;
        }

        public DateTime hour_begin
        {
            get => vhour_begin;
            set => vhour_begin = value;
        }
        
        public DateTime hour_end
        {
            get => vhour_end;
            set => vhour_end = value;
        }
    }
}
