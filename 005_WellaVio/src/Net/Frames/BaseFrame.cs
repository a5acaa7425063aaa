/*
 * Defines the common text form for frames built on it: Name, Version and the subclass's own
 * fields, all joined by '|'. GetString builds that text from the subclass's GetPartString.
 * HandleFrame splits incoming text, checks Name and Version, passes the remaining parts to the
 * subclass's HandleFramePart and returns a shallow copy of the filled instance. The static From/To
 * pairs turn field values into text and back. FromStr escapes '|', '#', '$', '%', '!' and '€', so
 * a text field never adds a part or a frame mark.
 */
namespace WellaVio.Net.Frames
{
    using System;

    public abstract class BaseFrame : Frame
    {
        public abstract string Name { get; } // Name the type of the Frame
        /// <summary>
        /// HandleFrame, Append and GetFramePart all use this character, so splitting and joining
        /// stay matched.
        /// </summary>
        public virtual char Delimiter  //Delimiter[0] Separa Tipo do Frame [1] Separa a Versão
        { get { return STD_DELIMITER; } }
        public abstract string Version { get; }
        private const char STD_DELIMITER = '|';

        //Handle general '|' and specific frame fields
        public override object HandleFrame(string Frame) 
        {
            string[] Parts = Frame.Split(new char[] { Delimiter });
            if (IsThisFrame(Parts))
            {
                // A version newer than this class's Version throws through FrameError, while equal
                // or older ones are read; a non-numeric version part makes int.Parse throw.
                if (int.Parse(Parts[1]) > int.Parse(Version))
                    FrameError();
                // The bool from HandleFramePart is not checked, so a frame with the wrong part
                // count still returns a copy holding the earlier field values.
                HandleFramePart(GetFramePart(Parts, 2));
                // MemberwiseClone gives a shallow copy; this instance keeps the parsed fields too,
                // so the next frame overwrites them but not the returned copy.
                return this.MemberwiseClone();
            }
            return null;
        }
        protected virtual bool IsThisFrame(string[] Parts) { return (Parts.Length >= 2 && Parts[0] == Name); }

        //Get The Frame formatted with '|'
        public string GetString()
        {
            return Append(new string[] { 
                FromStr(Name), 
                FromStr(Version), 
                GetPartString()
            });
        }
        protected abstract bool HandleFramePart(string[] p);
        protected abstract string GetPartString();
        protected void FrameError() { throw new Exception("Frame or version error"); }

        /// <summary>
        /// Walks the string one character at a time and replaces each framing character with '#', a
        /// digit and '#', so "a|b" becomes "a#1#b"; null becomes an empty string.
        /// </summary>
        public static string FromStr(string s)
        {
            if (s == null)
                return "";
            string r="";
            while(s.Length>0) {
                switch (s[0]) {
                    case '!': {r+="#4#";break;}
                    case '#': {r+="#0#";break;}
                    case '$': {r+="#2#";break;}
                    case '%': {r+="#3#";break;}
                    case '|': {r+="#1#";break;}
                    case '€': {r+="#5#";break;}
                    default: {r+=s[0];break;}
                }
                s=s.Substring(1);
            }
            return r;
        }
        /// <summary>
        /// Reverses FromStr by reading the code between a '#' and the next '#': "a#1#b" gives "a",
        /// then code "1" as '|', then "b". An unknown code becomes '?', and a '#' with no closing
        /// '#' makes Substring throw.
        /// </summary>
        public static string ToStr(string s)
        {
            string r = "";
            while (s.Length > 0)
            {
                if (s[0] == '#')
                {
                    s = s.Substring(1);
                    int p=s.IndexOf('#');
                    string v= s.Substring(0,p);
                    s = s.Substring(p);
                    switch (v)
                    {
                        case "0": { r += "#"; break; }
                        case "1": { r += "|"; break; }
                        case "2": { r += "$"; break; }
                        case "3": { r += "%"; break; }
                        case "4": { r += "!"; break; }
                        case "5": { r += "€"; break; }
                        default: { r += "?"; break; }
                    }
                }
                else
                    r += s[0];
                s = s.Substring(1);
            }
            return r;
        }
        //convert particular types to strings
        public static string FromBool(bool value) { return (value) ? "1" : "0";  }
        public static bool ToBool(string s) { return s == "1"; }
        internal static string FromInt(int value) { return value.ToString(); }

        /// <summary>
        /// Only digits and '-' count, and any '-' anywhere makes the result negative, so "-42" and
        /// "4-2" both give -42 and "" gives 0.
        /// </summary>
        public static int ToInt(string s) { // My Faster routine
            int value=0; bool neg = false; 
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '-')
                    neg = true;
                else if (s[i] >= '0' && s[i] <= '9')
                    value = value * 10 + (s[i] - '0');
            }
            if (neg)
                value *= -1;
            return value;
        }
        internal static string FromLong(long value) { return value.ToString(); }
        public static long ToLong(string s) { // My Faster routine
            long value=0; bool neg = false;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '-')
                    neg = true;
                else if (s[i] >= '0' && s[i]<= '9')
                    value = value * 10 + (byte)(s[i] - 48);
            }
            if (neg)
                value *= -1; 
            return value;
        }

        public static string FromDecimal(decimal value) { return value.ToString(); }
        /// <summary>
        /// Takes '.' or ',' as the decimal mark. Digits after the first mark build vf and are
        /// counted in c, and the fraction is vf divided by ten c times. Example: "-12,5" gives vd
        /// 12, vf 5, c 1, so 12 + 0.5 = 12.5, then negated to -12.5.
        /// </summary>
        public static decimal ToDecimal(string s)
        {
            // My Faster routine
            long vd=0;
            long vf=0;
            long c= 0;
            bool decimalsymbol=false;
            bool negative = false;
            for (int i = 0; i < s.Length; i++) {
                if (s[i] == '-')               
                    negative = true;
                else if (s[i] == '.' || s[i] == ',')
                    decimalsymbol = true;
                else if (s[i] >= '0' && s[i] <= '9') {
                    if (decimalsymbol == true) {
                        c++;
                        vf = (vf * 10) + (s[i] - '0');
                    }
                    else
                        vd = (vd * 10) + (s[i] - '0');
                }
            }
            decimal Vf;
            Vf = (decimal)vf;
            for (int i = 0; i < c; i++)
                Vf /= 10;
            decimal Vff = Vf + (decimal)vd;
            if (negative)
                Vff = decimal.MinusOne * Vff;
            return Vff;
        }
         /// <summary>
         /// Writes year/month/day hour:minute:second:millisecond without zero padding, which splits
         /// back into exactly seven parts in ToDate.
         /// </summary>
         public static string FromDate(DateTime dt) {
            return dt.Year.ToString() + "/" + dt.Month.ToString() + "/" + dt.Day.ToString() + " " + dt.Hour.ToString()+":"+dt.Minute.ToString()+":"+dt.Second.ToString()+":"+dt.Millisecond.ToString();
        }
        /// <summary>
        /// The text "null", or any split that does not give exactly seven parts, returns a fixed
        /// fallback DateTime instead of throwing; out-of-range numbers still throw from the
        /// DateTime constructor.
        /// </summary>
        public static DateTime ToDate(string s) {
            if (s == "null") {
                return new DateTime(1800, 1, 1);
            }
            else {
                string[] ss = s.Split(new char[] { '/',' ',':' });
                if (ss.Length != 7) {
                    return new DateTime(1800, 1, 1);
                }
                else {
                    DateTime d = new DateTime(ToInt(ss[0]), ToInt(ss[1]), ToInt(ss[2]), ToInt(ss[3]), ToInt(ss[4]), ToInt(ss[5]), ToInt(ss[6]));
                    return d;
                }
            }        
        }
        //Join all elementes with the Separator character
        public string Append(params string[] Values) { return String.Join(Delimiter.ToString(), Values); }
        //Begin the split in offset, Parts[0] is the Name, Parts[1] is the version
        public string[] GetFramePart(string[] Parts, int offset)
        {
            string[] Parts2 = new string[Parts.Length - offset];
            Array.Copy(Parts, offset, Parts2, 0, Parts2.Length);
            return Parts2;
        }

        public override string ToFrame() { return GetString(); }
    }
}
