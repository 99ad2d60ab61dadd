/*
 * Sends Unity log messages through logCallback into a log file in the files folder, and keeps the
 * first real error for a crash screen. init must run first: it subscribes the callback, deletes
 * the old log if it is too large and writes a new-run marker. A message identical to the one
 * before is only counted. The first error, exception or assert that matches no ignore entry stores
 * its text and stack and unsubscribes the callback, so later messages are not logged. render then
 * draws the crash overlay on each GUI pass, with buttons to quit or to open a prefilled mail.
 */
namespace Planetbase
{
    using System.IO;
    using UnityEngine;

    // Handles logging and crashes
    public class ErrorManager
    {
        private const int DeleteThreshold = 1048576; // NOTE: Bytes (1MB)
        private static string mPreviousLogString;
        private static string mErrorString;
        private static string mStacktrace;
        /// <summary>
        /// These are matched as substrings. A matching error is still written to the log, but it
        /// does not set the crash text or stop logging.
        /// </summary>
        private static string[] IgnoreErrors = new string[]
        {
            "<RI.Hid>"
        };
        /// <summary>
        /// Counts repeats of the last written message. The count is written only when a different
        /// message arrives, so it appears just before that new message and belongs to the entry
        /// above it.
        /// </summary>
        private static int mRepetitions = 0;

        public static void init() {
            Application.logMessageReceived += logCallback;

            var logPath = ErrorManager.getLogFilePath();

            Directory.CreateDirectory(Util.getFilesFolder());

            if (File.Exists(logPath)) {
                var info = new FileInfo(logPath);

                // The size is checked only at startup, so the log can grow past the threshold
                // during a run.
                if (info.Length > DeleteThreshold) {
                    File.Delete(logPath);
                }
            }

            var file = File.AppendText(logPath);

            file.WriteLine(string.Empty);
            file.WriteLine("******* NEW RUN ********");
            file.Close();
        }

        public static void render() {
            if (mErrorString != null) {
                var style = Singleton<GuiStyles>.getInstance().getLabelStyle(FontSize.Large, FontStyle.Bold, TextAnchor.UpperLeft, FontType.Normal);

                // The white background is tinted by the half-transparent black backgroundColor set
                // below, which gives a dark panel. That colour stays set for later GUI calls.
                style.normal.background = Texture2D.whiteTexture;

                GUI.backgroundColor = new Color32(0, 0, 0, 128);

                string errorContent = "ERROR: " + mErrorString + "\n\nINFO:\n" + ErrorManager.getInfo() + "\n\nSTACK TRACE:\n" + mStacktrace;

                // Sizes are fractions of the screen: 80% wide from 10% in, and 5% to 85% down for
                // the report. The notice and buttons sit below it.
                GUI.TextArea(new Rect(Screen.width * 0.1f, Screen.height * 0.05f, Screen.width * 0.8f, Screen.height * 0.8f), errorContent, style);

                string errorText = "Please mail us this crash to bugs@lanrano.com by pressing the button below (you can also copy paste the text)";

                GUI.TextArea(new Rect(Screen.width * 0.1f, Screen.height * 0.875f, Screen.width * 0.8f, Screen.height * 0.025f), errorText, style);

                if (GUI.Button(new Rect(Screen.width * 0.5f - 100f, Screen.height * 0.925f, 150f, 30f), "Quit")) {
                    Application.Quit();
                }

                if (GUI.Button(new Rect(Screen.width * 0.5f + 100f, Screen.height * 0.925f, 150f, 30f), "Mail us the crash")) {
                    // The mail carries exactly the text shown in the panel.
                    ErrorManager.sendEmail(errorContent);
                }
            }
        }

        private static void sendEmail(string error) {
            string emailRecipient = "bugs@lanrano.com";
            string subject = ErrorManager.escapeUrl("Planetbase crash v1.0.5");
            string body = ErrorManager.escapeUrl(error);

            Application.OpenURL("mailto:" + emailRecipient + "?subject=" + subject + "&body=" + body);
        }

        private static string escapeUrl(string url) {
            // EscapeURL encodes spaces as '+', which a mailto link would show literally, so they
            // become %20. A real '+' is already escaped as %2B, so this replacement does not touch
            // it.
            return WWW.EscapeURL(url).Replace("+", "%20");
        }

        public static string getInfo() {
            string moreInfo = string.Empty;

            moreInfo += "Game Version: 1.0.5";
            moreInfo += "\nOS: " + SystemInfo.operatingSystem;
            moreInfo += "\nCPU: " + SystemInfo.processorType;
            moreInfo += "\nGPU: " + SystemInfo.graphicsDeviceName;

            return moreInfo;
        }

        public static bool hasErrorOcurred() {
            return (mErrorString != null);
        }

        private static void logCallback(string logString, string stackTrace, LogType type) {
            // Only the text is compared, so the same text at a different log type still counts as
            // a repeat.
            if (mPreviousLogString != logString) {
                mPreviousLogString = logString;

                var file = File.AppendText(getLogFilePath());

                if (mRepetitions > 0) {
                    file.WriteLine("Repetitions: " + mRepetitions);
                    mRepetitions = 0;
                }

                if (LogType.Error == type || LogType.Exception == type || LogType.Assert == type) {
                    if (!shouldBeIgnored(logString)) {
                        // Keeps the first stored error; later errors only reach the file if they
                        // arrive in this same call.
                        if (mErrorString == null) {
                            mErrorString = logString;
                            mStacktrace = stackTrace;
                        }

                        // Logging stops here, so nothing after the first real error is written to
                        // the file.
                        Application.logMessageReceived -= logCallback;
                    }

                    file.WriteLine(string.Empty);
                    file.WriteLine("[ERROR]");
                    file.WriteLine(logString);
                    file.WriteLine(string.Empty);
                    file.WriteLine("[Callstack]");
                    file.WriteLine(stackTrace);
                    file.WriteLine(string.Empty);
                }
                else if (LogType.Warning == type) {
                    file.WriteLine("[" + System.DateTime.Now.ToLongTimeString() + "] [Warning] " + logString);
                }
                else {
                    file.WriteLine("[" + System.DateTime.Now.ToLongTimeString() + "] " + logString);
                }

                file.Close();
            }
            else {
                mRepetitions++;
            }
        }

        private static bool shouldBeIgnored(string ErrorString) {
            for (int i = 0; i < IgnoreErrors.Length; i++) {
                if (ErrorString.Contains(IgnoreErrors[i])) {
                    return true;
                }
            }

            return false;
        }

        private static string getLogFilePath() {
            return Util.getFilesFolder() + "/log.txt";
        }
    }
}
