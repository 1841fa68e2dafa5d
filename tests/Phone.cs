/*
 * Runs the device console as a child dotnet process and lets tests work it as a user would:
 * commands go to its standard input, and each reply is read from standard output as one screen,
 * which is the lines before a lone ">" prompt. An event handler queues the output lines and
 * ReadScreen takes them, so every Do call blocks until the next prompt arrives. Number finds the
 * actionable "[n]" element for a text by tracking indentation, and Tap, Type and LogIn build on
 * it. QrCodePicture separately writes a grayscale PNG of a QR code to serve as camera input.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Shopfloor.Tests
{
    /// <summary>
    /// The app as a user has it: the device console (stubs/AndroidDevice) in its own process, driven
    /// through its standard input, its screen read from its standard output.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        /// <summary>
        /// Longest wait for each single output line; a slower screen, or a finished output stream,
        /// ends in a TimeoutException that carries the device's standard error.
        /// </summary>
        private static readonly TimeSpan SCREEN_TIMEOUT = TimeSpan.FromSeconds(90);
        private readonly Process _Process;
        /// <summary>
        /// The output event handler fills this on another thread and ReadScreen drains it; it is
        /// completed when the output stream closes.
        /// </summary>
        private readonly BlockingCollection<string> _Lines = new BlockingCollection<string>();
        /// <summary>
        /// Standard error of the device, kept only so it can be shown in timeout messages.
        /// </summary>
        private readonly StringBuilder _Log = new StringBuilder();

        /// <param name="dataFolder">The phone's app data; a second phone on the same folder is the app restarted.</param>
        public Phone(string dataFolder, params string[] arguments)
        {
            // Example: if BaseDirectory is "<root>/tests/bin/Debug/net10.0/", trimming the slash
            // lets GetDirectoryName give ".../bin/Debug", so configuration is "Debug", and four
            // levels up is <root>.
            string testOutput = AppContext.BaseDirectory.TrimEnd('/');
            string configuration = Path.GetFileName(Path.GetDirectoryName(testOutput));
            string root = Path.GetFullPath(Path.Combine(testOutput, "../../../.."));
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            // The device build is taken from the same configuration as the tests, so a Release
            // test run starts the Release device.
            start.ArgumentList.Add(Path.Combine(root, "stubs/AndroidDevice/bin", configuration, "net10.0/AndroidDevice.dll"));
            // The data folder is passed first; extra arguments such as "--locale de-DE" follow it.
            start.ArgumentList.Add("--data");
            start.ArgumentList.Add(dataFolder);
            foreach (string argument in arguments)
            {
                start.ArgumentList.Add(argument);
            }
            _Process = Process.Start(start);
            // A null line means standard output has ended; completing the queue makes a waiting
            // TryTake give up at once instead of after the full timeout.
            _Process.OutputDataReceived += (sender, e) => { if (e.Data == null) _Lines.CompleteAdding(); else _Lines.Add(e.Data); };
            // Locked because error lines arrive on a thread-pool thread, separate from the test
            // thread.
            _Process.ErrorDataReceived += (sender, e) => { lock (_Log) _Log.AppendLine(e.Data); };
            _Process.BeginOutputReadLine();
            _Process.BeginErrorReadLine();
            // The constructor blocks until the first prompt, so Screen holds the start screen as
            // soon as the object exists.
            Screen = ReadScreen();
        }

        public string Screen { get; private set; }

        /// <summary>
        /// Sends one command line and waits for the whole screen that answers it; Screen is
        /// replaced, not appended to.
        /// </summary>
        public string Do(string action)
        {
            _Process.StandardInput.WriteLine(action);
            Screen = ReadScreen();
            return Screen;
        }

        /// <summary>
        /// The number of the first line that contains the text, or else of the actionable element
        /// (e.g. a list item) that holds that line.
        /// </summary>
        public int Number(string text)
        {
            // Stack of the numbered elements that enclose the current line, innermost last, each
            // stored with its indentation.
            var numbered = new System.Collections.Generic.List<(int indent, int number)>();
            foreach (string line in Screen.Split('\n'))
            {
                int indent = line.Length - line.TrimStart().Length;
                // A line at the same or smaller indentation closes every element opened at that
                // depth or deeper, so a sibling is never taken as a parent.
                numbered.RemoveAll(x => x.indent >= indent);
                // Example: "  [4] list item" pushes (2, 4); a following "    label: Hall A" at
                // indent 4 keeps that entry, so Number("Hall A") gives 4.
                Match match = Regex.Match(line, @"^\s*\[(\d+)\] ");
                if (match.Success)
                {
                    numbered.Add((indent, int.Parse(match.Groups[1].Value)));
                }
                // The element is pushed before this check, so a numbered line holding the text
                // returns its own number; a match outside any element is skipped and the search
                // goes on.
                if (line.Contains(text) && numbered.Count > 0)
                {
                    return numbered[numbered.Count - 1].number;
                }
            }
            throw new InvalidOperationException($"No actionable \"{text}\" on the screen:\n{Screen}");
        }

        /// <summary>
        /// Tap and Type address the element by the number Number finds, e.g. "tap 4" or "type 2
        /// admin".
        /// </summary>
        public string Tap(string text) => Do("tap " + Number(text));

        public string Type(string entry, string text) => Do($"type {Number(entry)} {text}");

        /// <summary>Manual configuration of the server's site, then the credentials.</summary>
        public string LogIn(Server server, string user = "admin", string password = "admin")
        {
            // The order follows the device's pages: manual configuration takes server and site,
            // and Continue leads to the login page.
            Tap("MANUAL CONFIGURATION");
            Type("entry: (Server)", server.Url);
            Type("entry: (Name of the installation)", Server.SITE);
            Tap("Continue to login");
            return EnterCredentials(user, password);
        }

        public string EnterCredentials(string user, string password)
        {
            // Also called on its own when the login page is already showing; the returned screen
            // is the one after the login button.
            Type("entry: (User name)", user);
            Type("entry: (Password)", password);
            return Tap("button: LOGIN");
        }

        private string ReadScreen()
        {
            var screen = new StringBuilder();
            while (true)
            {
                // TryTake returns false both on timeout and once the queue is completed and empty,
                // so a device that has exited also lands here.
                if (!_Lines.TryTake(out string line, SCREEN_TIMEOUT))
                {
                    throw new TimeoutException($"No screen from the device.\n{screen}\n{_Log}");
                }
                // The prompt line ends the screen and is not part of it.
                if (line == ">")
                {
                    return screen.ToString();
                }
                screen.AppendLine(line);
            }
        }

        /// <summary>A PNG of the QR code holding the text, as a camera picture.</summary>
        public static string QrCodePicture(string folder, string text)
        {
            var matrix = new ZXing.QrCode.QRCodeWriter().encode(text, ZXing.BarcodeFormat.QR_CODE, 200, 200);
            var raw = new MemoryStream();
            for (int y = 0; y < matrix.Height; y++)
            {
                // Each PNG scanline starts with its filter type byte; 0 leaves the row unfiltered,
                // so a 200-pixel row takes 201 bytes.
                raw.WriteByte(0);
                for (int x = 0; x < matrix.Width; x++)
                {
                    // A set module becomes a black pixel (0) and a clear one a white pixel (255).
                    raw.WriteByte(matrix[x, y] ? (byte)0 : (byte)255);
                }
            }
            var data = new MemoryStream();
            // leaveOpen keeps data usable after the using block, and that block must end first so
            // the compressed stream is finished.
            using (var zlib = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                raw.WriteTo(zlib);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            // Width and height are written as big-endian 32-bit values, followed by the remaining
            // header fields.
            WriteChunk(png, "IHDR", BigEndian(matrix.Width).Concat(BigEndian(matrix.Height)).Concat(new byte[] { 8, 0, 0, 0, 0 }).ToArray());
            WriteChunk(png, "IDAT", data.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            // The file name is always the same, so a second call for the same folder overwrites
            // the first picture.
            string file = Path.Combine(folder, "qr.png");
            File.WriteAllBytes(file, png.ToArray());
            return file;
        }

        /// <summary>
        /// The most significant byte comes first; each cast keeps only the low eight bits of its
        /// shift, so 201 gives 0, 0, 0, 201.
        /// </summary>
        private static byte[] BigEndian(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            // The chunk's CRC covers the type and the data but not the length field.
            byte[] typeAndData = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(BigEndian(data.Length));
            png.Write(typeAndData);
            png.Write(BigEndian((int)Crc32(typeAndData)));
        }

        private static uint Crc32(byte[] bytes)
        {
            // Bitwise CRC-32 with an all-ones start and a final inversion; each input byte takes
            // eight shift steps.
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }

        public void Dispose()
        {
            // Asks the console to quit and gives it ten seconds, then kills it together with any
            // child processes.
            if (!_Process.HasExited)
            {
                _Process.StandardInput.WriteLine("quit");
                if (!_Process.WaitForExit(10000))
                {
                    _Process.Kill(true);
                }
            }
            _Process.Dispose();
        }
    }
}
