/*
 * Splits Ink-style script text into chunks. Each chunk starts at a '== name' header line and ends
 * at a '-> target' divert line or at the end of input. GetChunkedContentByName returns trimmed
 * bodies keyed by header name and also accepts '== name ==' headers. GetChunkedContent returns
 * untrimmed bodies in order and accepts only the first header form. Both stop after parachuteCount
 * chunks, or at a divert to cockpit when endOnCockpit is set, and both share static buffers, so
 * calls must not run concurrently.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using ZalnoFen;

namespace Garbenex
{
    // TinyInkParser is used because it doesn't rely on any UnityEngine classes and
    // can actually be unit-tested.
    public static class TinyInkParser
    {
        static readonly Regex TagFinder = new Regex("^\\s*==\\s*(\\w+)\\s*==\\s*$");
        /// <summary>
        /// Allows nothing after the name, so '== name ==' lines are not treated as headers by
        /// GetChunkedContent.
        /// </summary>
        static readonly Regex StitchFinder = new Regex("^\\s*==\\s*(\\w+)\\s*$");
        internal static readonly Regex StitchAndTagFinder = new Regex("^\\s*==\\s*(\\w+)\\s*(==\\s*)?$");
        /// <summary>
        /// Names are matched with \w, so a line like '-&gt; a.b' is not a divert and stays in the
        /// body.
        /// </summary>
        internal static readonly Regex DivertFinder = new Regex("^\\s*->\\s*(\\w+)\\s*$");
        static readonly List<string> ResultsList = new List<string>(4);
        static readonly StringBuilder ResultBuilder = new StringBuilder();

        public static Dictionary<string, string> GetChunkedContentByName(
            string rawContent, int parachuteCount = 20, bool endOnCockpit = true)
        {
            // Null, empty or all-whitespace input returns null rather than an empty dictionary.
            if (string.IsNullOrEmpty(rawContent)) return null;

            rawContent = rawContent.Trim();
            if (string.IsNullOrEmpty(rawContent)) return null;

            var result = new Dictionary<string, string>();
            ResultBuilder.Clear();

            using (var reader = new StringReader(rawContent))
            {
                string line;
                for (var chunkIdx = 0; chunkIdx < parachuteCount; chunkIdx++)
                {
                    // skip lines until we reach a stitch
                    do
                    {
                        // Lines before the first header, and lines between a divert and the next
                        // header, are dropped.
                        line = reader.ReadLine();
                    } while (line != null && !StitchAndTagFinder.IsMatch(line));

                    if (line == null) break;

                    var match = StitchAndTagFinder.Match(line);
                    var stitchName = match.Groups[1].Value;

                    ResultBuilder.Clear();

                    // next read until we either see the EOF or the next divert
                    while ((line = reader.ReadLine()) != null && !DivertFinder.IsMatch(line))
                    {
                        ResultBuilder.AppendLine(line);
                    }

                    var stitchContent = ResultBuilder.ToString().Trim();
                    if (stitchContent.Length > 0)
                    {
                        // A repeated name overwrites the earlier body. For example, the lines '==
                        // intro', 'Hello', '-> next', '== next', 'Bye' give intro=Hello and
                        // next=Bye.
                        result[stitchName] = stitchContent;
                    }

                    // we've already reached an EOF so break out of chunking.
                    if (line == null) break;

                    match = DivertFinder.Match(line);
                    var targetName = match.Groups[1].Value;

                    // The divert line has already been read, so after '-> Cockpit' (in any letter
                    // case) the cockpit chunk itself is never read.
                    if (endOnCockpit && targetName.Trim().ToLower() == "cockpit") break;

                    // EOF seen mid-chunk
                    if (line == null) break;

                    // otherwise proceed
                }
            }

            return result;
        }

        public static string[] GetChunkedContent(string rawContent, int parachuteCount = 20, bool endOnCockpit = true)
        {
            if (string.IsNullOrEmpty(rawContent)) return null;

            rawContent = rawContent.Trim();
            if (string.IsNullOrEmpty(rawContent)) return null;

            ResultsList.Clear();
            ResultBuilder.Clear();

            using (var reader = new StringReader(rawContent))
            {
                string line;
                for (var chunkIdx = 0; chunkIdx < parachuteCount; chunkIdx++)
                {
                    // skip lines until we reach a stitch
                    do
                    {
                        line = reader.ReadLine();
                    } while (line != null && !StitchFinder.IsMatch(line));

                    if (line == null) break;
                    ResultBuilder.Clear();

                    // next read until we either see the EOF or the next divert
                    while ((line = reader.ReadLine()) != null && !DivertFinder.IsMatch(line))
                    {
                        ResultBuilder.AppendLine(line);
                    }

                    // AppendLine adds a newline for every body line, so even a body of blank lines
                    // is kept. Only a header followed at once by a divert or by the end of input
                    // adds nothing.
                    if (ResultBuilder.Length > 0)
                    {
                        ResultsList.Add(ResultBuilder.ToString());
                    }

                    // we've already reached an EOF so break out of chunking.
                    if (line == null) break;

                    var match = DivertFinder.Match(line);
                    var targetName = match.Groups[1].Value;

                    if (endOnCockpit && targetName.Trim().ToLower() == "cockpit") break;

                    // EOF seen mid-chunk
                    if (line == null) break;

                    // otherwise proceed
                }
            }

            // Copies the shared list, so later calls cannot change an array that was already
            // returned.
            return ResultsList.ToArray();
        }
    }
}
