/*
 * Gives forms a view of the running application: a display name built from its type, a static
 * timed-message event, and instance events forwarded to the bgApplicationBase or NorlezoAppBase
 * singleton. OnRetry and OnError wrap each handler in an adapter that turns the base event's text
 * or exception into a RetryType or Errors value. Each adapter is remembered in a static map keyed
 * by the handler, so remove can detach that same adapter. The other events are passed straight
 * through, using whichever Instance exists when add or remove runs.
 */
using System;
using System.Collections.Generic;
using WellaVio.Applications;
using WellaVio.Norlezo.Business;
using WellaVio.Strings;
using WellaVio.Types.Enums2;

namespace WellaVio.Norlezo.Application
{
    /// <summary>
    /// The application of a type as its forms see it: its name and the events of the running
    /// application (bgApplicationBase.Instance, NorlezoAppBase), joined to the ones they stand for.
    /// </summary>
    public class Application
    {
        /// <summary>
        /// OnError picks one of the last three from the exception message; NoErrors is never
        /// produced there.
        /// </summary>
        public enum Errors
        {
            NoErrors,
            SIGEVersionNotCompatible,
            NotAuthorized,
            UnknownError,
        }

        public delegate bool DShowMsgboxTime(string title, string msg, int time);
        public delegate bool DDatabaseConnectionError();
        public delegate void DError(Errors error);
        public delegate void DServerUpdating(bool showDialog);
        public delegate void DCreateAppConfig(string fileName);
        public delegate bool DRetry(RetryType motivo);

        /// <summary>
        /// Shared by all instances and guarded by a lock. Adding the same handler twice keeps only
        /// the newest adapter in the map, so a later remove detaches that one.
        /// </summary>
        private static readonly Dictionary<Delegate, Delegate> _joined = new Dictionary<Delegate, Delegate>();
        private readonly ApplicationTypes _type;

        public Application(ApplicationTypes type)
        {
            _type = type;
        }

        public string GetAppName()
        {
            return "WellaVio - " + _type;
        }

        /// <summary>
        /// A message shown for time seconds; true when the user closed it.
        /// </summary>
        public static event DShowMsgboxTime OnShowMsgboxTime;

        /// <summary>
        /// With no subscriber the result is false. With several subscribers, the multicast call
        /// returns the last handler's result.
        /// </summary>
        public static bool ShowMsgboxTime(string title, string msg, int time)
        {
            return OnShowMsgboxTime != null && OnShowMsgboxTime(title, msg, time);
        }

        public event bgApplicationBase.EventCloseApplication OnCloseApplication
        {
            add { bgApplicationBase.Instance.OnCloseApplication += value; }
            remove { bgApplicationBase.Instance.OnCloseApplication -= value; }
        }

        public event bgApplicationBase.EventProgress OnProgress
        {
            // OnProgress is static on bgApplicationBase, unlike the other forwarded events, which
            // go through Instance.
            add { bgApplicationBase.OnProgress += value; }
            remove { bgApplicationBase.OnProgress -= value; }
        }

        /// <summary>
        /// bgApplicationBase.OnRetry, whose text names the RetryType (other texts: SQLServerOff).
        /// </summary>
        public event DRetry OnRetry
        {
            add
            {
                // "SQLServerOff" parses to its member, and Enum.TryParse also accepts numeric
                // text. Any text that fails to parse falls back to SQLServerOff.
                bgApplicationBase.EventRetry retry = msg => value(Enum.TryParse(msg, out RetryType t) ? t : RetryType.SQLServerOff);
                lock (_joined) _joined[value] = retry;
                bgApplicationBase.Instance.OnRetry += retry;
            }
            remove
            {
                // Removing a handler that was never added finds no entry and changes nothing.
                lock (_joined)
                    if (_joined.TryGetValue(value, out Delegate retry))
                    {
                        bgApplicationBase.Instance.OnRetry -= (bgApplicationBase.EventRetry)retry;
                        _joined.Remove(value);
                    }
            }
        }

        /// <summary>
        /// bgApplicationBase.OnError, known by the text of the exception: the database version
        /// refused by the Updater (IncorrectBDVersion), the terminal refused (strTerminalNoAccess).
        /// </summary>
        public event DError OnError
        {
            add
            {
                // The match is exact string equality against the resource texts; any other message
                // becomes UnknownError.
                bgApplicationBase.EventError error = ex => value(ex.Message == bgResources.IncorrectBDVersion ? Errors.SIGEVersionNotCompatible
                    : ex.Message == bgResources.strTerminalNoAccess ? Errors.NotAuthorized : Errors.UnknownError);
                lock (_joined) _joined[value] = error;
                bgApplicationBase.Instance.OnError += error;
            }
            remove
            {
                lock (_joined)
                    if (_joined.TryGetValue(value, out Delegate error))
                    {
                        bgApplicationBase.Instance.OnError -= (bgApplicationBase.EventError)error;
                        _joined.Remove(value);
                    }
            }
        }

        public event DDatabaseConnectionError OnDatabaseConnectionError
        {
            // NorlezoAppBase.Instance is an as-cast, so these accessors need the running
            // application to be a NorlezoAppBase.
            add { NorlezoAppBase.Instance.OnDatabaseConnectionError += value; }
            remove { NorlezoAppBase.Instance.OnDatabaseConnectionError -= value; }
        }

        public event DServerUpdating OnServerUpdating
        {
            add { NorlezoAppBase.Instance.OnServerUpdating += value; }
            remove { NorlezoAppBase.Instance.OnServerUpdating -= value; }
        }

        public event DCreateAppConfig OnCreateAppConfig
        {
            add { NorlezoAppBase.Instance.OnCreateAppConfig += value; }
            remove { NorlezoAppBase.Instance.OnCreateAppConfig -= value; }
        }
    }
}
