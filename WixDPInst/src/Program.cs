/*
 * Runs the program named by the first argument with the remaining arguments, waits for it, and
 * turns its exit code into 0, 1 or 2, which becomes this process's exit code. Main quotes each
 * forwarded argument with QuoteArgument, then maps the child's code through ParseExitCode.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;

namespace WixDPInst
{
    public class Program
    {
        enum DPInstResult : int { OK = 0, RestartRequired = 1, Failed = 2 };

        public static void Main(string[] args)
        {
            // The child starts in this program's own directory, not in the caller's current
            // directory.
            string workdir = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            string command = args[0];
            // Everything after the tool path is rejoined with single spaces, each argument quoted
            // where needed so that it keeps its grouping.
            string[] quoted = new string[args.Length - 1];
            for (int i = 1; i < args.Length; i++)
            {
                quoted[i - 1] = QuoteArgument(args[i]);
            }
            string arguments = String.Join(" ", quoted);

            Console.WriteLine("Working directory: " + workdir);
            Console.WriteLine("Starting: " + command + " " + arguments);
            Process P = Process.Start(new ProcessStartInfo() { FileName = command, Arguments = arguments, WorkingDirectory = workdir });

            P.WaitForExit();
            int rc = P.ExitCode;

            Console.WriteLine("DPInstall returned: 0x{0:X8}", rc);
            DPInstResult r = ParseExitCode(rc);
            Console.WriteLine("Our return code: " + r.ToString());

            Environment.Exit((int)r);
        }

        private static string QuoteArgument(string arg)
        {
            // A non-empty argument with no space, tab or quote passes unchanged, while an empty
            // one becomes "" so it is not dropped.
            if (arg.Length > 0 && arg.IndexOfAny(new char[] { ' ', '\t', '"' }) < 0)
            {
                return arg;
            }
            string result = "\"";
            int backslashes = 0;
            foreach (char c in arg)
            {
                // Backslashes are counted rather than written at once, because their meaning
                // depends on whether a quote follows them.
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    // Before a literal quote, n backslashes become 2n+1, so a\"b is written as
                    // "a\\\"b".
                    result += new string('\\', backslashes * 2 + 1) + "\"";
                }
                else
                {
                    result += new string('\\', backslashes) + c;
                }
                backslashes = 0;
            }
            // Trailing backslashes are doubled so the closing quote still ends the argument: C:\my
            // dir\ becomes "C:\my dir\\".
            return result + new string('\\', backslashes * 2) + "\"";
        }

        private static DPInstResult ParseExitCode(int exitCode)
        {
            // Bit 31 is checked before bit 30, so 0xC0000000 maps to Failed and 0x40000001 maps to
            // RestartRequired.
            if ((exitCode & 0x80000000) != 0)
            {
                return DPInstResult.Failed;
            }
            else if ((exitCode & 0x40000000) != 0)
            {
                return DPInstResult.RestartRequired;
            }
            else
            {
                return DPInstResult.OK;
            }
        }

    }
}
