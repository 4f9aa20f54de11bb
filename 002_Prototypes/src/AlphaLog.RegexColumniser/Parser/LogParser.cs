/*
 * Splits a log file into entries: a line matching the given regex starts a new entry, and each
 * following non-matching line is appended to it. ReadLogEntry reads line by line. When it reaches
 * the next starting line, it moves the underlying stream back to that line's byte offset, so the
 * next call begins there. GetActualPosition works out that offset from the StreamReader's internal
 * buffer. ParseFile repeats this until the reader reaches end of stream and returns every entry at
 * once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace AlphaLog.RegexColumniser.Parser
{
    public class LogParser : IDisposable
    {
        private readonly Regex _currentRegex;
        private readonly StreamReader _streamReader;
        private bool _disposed;
        private string _fileToParse;

        public LogParser(string fileToParse, Regex currentRegex)
        {
            _currentRegex = currentRegex;
            _fileToParse = fileToParse;
            // The share flags let other processes keep writing to, or delete, the file while it is
            // open here.
            _streamReader = new StreamReader(new FileStream(_fileToParse, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Reads from the reader's current position, so a second call returns an empty list unless
        /// the position is moved back first.
        /// </summary>
        public IEnumerable<string> ParseFile()
        {
            var logEntries = new List<string>();

            do
            {
                var entry = ReadLogEntry(_streamReader);
                // Skips the null that ReadLogEntry returns when the reader was already at its end.
                if (!string.IsNullOrEmpty(entry))
                {
                    logEntries.Add(entry);
                }
            } while (!_streamReader.EndOfStream);
            return logEntries;
        }

        public void Reset()
        {
            _streamReader.BaseStream.Position = 0;
        }

        /// <summary>
        /// Example: the reader has pulled 4096 bytes into its buffer, so BaseStream.Position and
        /// byteLen are both 4096. Once ten single-byte characters have been consumed, charPos is 10
        /// and the result is 4096 - 4096 + 10 = 10, the byte offset of the next unread line.
        /// </summary>
        private static long GetActualPosition(StreamReader reader)
        {
            // The current buffer of decoded characters
            var charBuffer =
                (char[])reader.GetType().InvokeMember(FieldName(reader, "charBuffer"),
                    BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField,
                    null, reader, null);
            // The current position in the buffer of decoded characters
            var charPos =
                (int)reader.GetType().InvokeMember(FieldName(reader, "charPos"),
                    BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField,
                    null, reader, null);
            // The number of bytes that the already-read characters need when encoded.
            var numReadBytes = reader.CurrentEncoding.GetByteCount(charBuffer, 0, charPos);
            var byteLen =
                (int)reader.GetType().InvokeMember(FieldName(reader, "byteLen"),
                    BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField,
                    null, reader, null);
            // The number of encoded bytes that are in the current buffer
            // The actual position is the position the stream is at minus whatever is in
            // the buffer, plus the bytes already read
            return reader.BaseStream.Position - byteLen + numReadBytes;
        }

        // .NET Framework names the StreamReader's fields charBuffer, charPos and byteLen; Mono names them _charBuffer, _charPos and _byteLen
        private static string FieldName(StreamReader reader, string name)
        {
            return reader.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) != null ? name : "_" + name;
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Keeps a repeated Dispose call from disposing the reader twice.
                if (!_disposed)
                {
                    _streamReader.Dispose();
                }
                _disposed = true;
            }
        }

        private string ReadLogEntry(StreamReader stream)
        {
            string logEntry = null;
            var actualPosition = 0L;
            do
            {
                // The position is taken before ReadLine, so it marks where this line begins.
                actualPosition = GetActualPosition(stream);
                var line = stream.ReadLine();

                if (line != null)
                {
                    var match = _currentRegex.Match(line);

                    if (match.Success)
                    {
                        // A matching line that arrives after an entry has been gathered starts the
                        // next entry, so it is left unread for the next call.
                        if (!string.IsNullOrEmpty(logEntry))
                        {
                            stream.BaseStream.Position = actualPosition;
                            // After the base stream moves, the reader's buffer still holds text
                            // from the old position; discarding it makes the next ReadLine start
                            // at actualPosition.
                            stream.DiscardBufferedData();
                            return logEntry;
                        }
                        logEntry = line;
                    }
                    else
                    {
                        // Continuation lines are joined with no separator, and a leading
                        // non-matching line becomes the entry's start because appending to null
                        // yields just the line. Example: "ERROR x" followed by "  at Foo" gives
                        // "ERROR x  at Foo".
                        logEntry += line;
                    }
                }
            } while (!stream.EndOfStream);
            return logEntry;
        }
    }
}
