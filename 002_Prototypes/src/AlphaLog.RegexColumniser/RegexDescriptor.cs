using System;
using System.ComponentModel.Composition;
using System.IO;
using AlphaLog.Columniser;
using AlphaLog.RegexColumniser.Model;
using AlphaLog.UI.Common;

namespace AlphaLog.RegexColumniser
{
    [Export(typeof(IColumnizerDescriptor))]
    public class RegexDescriptor : ColumnizerDescriptor<RegexItem>
    {
        private bool _disposed;

        /// <summary>
        /// The settings manager supplies the RegexDatabase that the base class reads regexes from.
        /// </summary>
        [ImportingConstructor]
        public RegexDescriptor(ISettingsManager settingsManager)
            : base(settingsManager.GetsSetting<RegexDatabase>())
        {
        }

        /// <remarks>
        ///     Can parse the file if we can get a valid regex that we have in our settings database
        /// </remarks>
        public override bool CanColumnize(string filePath)
        {
            bool output;
            try
            {
                // The whole file is read, but only its first line is tested.
                var lines = File.ReadAllLines(filePath);
                if (lines.Length == 0)
                {
                    return false;
                }
                GetValidRegex(lines[0]);
                output = true;
            }
            catch (InvalidOperationException)
            {
                output = false;
            }
            return output;
        }

        protected override IColumnizer DoCreate(string filePath)
        {
            // NOTE this does not srink at a stream to find the best match, we have this because it makes more sense to 
            // limit the number of unwanted colunimsing of streams

            return new RegexColumniser(GetValidRegex(File.ReadAllLines(filePath)[0]), filePath);
        }

        private RegexItem GetValidRegex(string sampleLogEntry)
        {
            // The first stored regex that matches wins, in GetItems order.
            foreach (var r in GetItems)
            {
                if (r.Regex.IsMatch(sampleLogEntry))
                {
                    return r;
                }
            }

            throw new InvalidOperationException("Could not find a valid regular expression for the selected file type");
        }
    }
}
