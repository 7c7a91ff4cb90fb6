using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.Content;
using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace AndroidFENVAREN.UI.Utility
{
    /// <summary>
    /// Utility to store exceptions to isolated storage on the device.
    /// </summary>
    internal static class ExceptionStorage
    {
        /// <summary>
        /// Formatter
        /// </summary>
        private static readonly FormatterBase Formatter = FormatterBase.Create(SerializationFormat.Json, false);

        /// <summary>
        /// The extension to use for exception files.
        /// This allows you to store other files in isolated storage besides exceptions.
        /// </summary>
        private const string FileExtension = "exception";

        /// <summary>
        /// Save an exception as a file in isolated storage.
        /// </summary>
        /// <param name="ex">The exception to save.</param>
        /// <param name="context">calling application context</param>
        internal static void Save(Exception ex, Context context)
        {
            if (ex == null)
            {
                throw new ArgumentNullException("ex");
            }

            // The UTC timestamp to the millisecond names the file. Two saves in the same
            // millisecond get the same name, and the second overwrites the first.
            var name = string.Format("{0}.{1}", DateTimeOffset.UtcNow.ToString("yyyy-MM-dd_HH.mm.ss.fff", CultureInfo.InvariantCulture), FileExtension);
            // Private mode truncates any existing file with that name.
            using (var outputStream = context.OpenFileOutput(name, FileCreationMode.Private))
            {
                using (var outputStreamWriter = new StreamWriter(outputStream))
                {
                    outputStreamWriter.Write(Formatter.Serialize(ex));
                    outputStreamWriter.Close();
                }
                outputStream.Close();
            }
        }

        /// <summary>
        /// Load all the exceptions previously stored in isolated storage.
        /// </summary>
        /// <returns>All the saved exception files as a list.</returns>
        internal static IEnumerable<string> LoadAll(Context context)
        {
            // get all files with extension "exception"
            var exceptionFiles = context.FileList().Where(f => f.EndsWith(FileExtension)).ToList();

            // read all exceptions
            var ret = new List<string>();
            // Files are read in the order FileList returns them; nothing here sorts them by their
            // timestamp names.
            foreach (var file in exceptionFiles)
            {
                using (var inputStream = context.OpenFileInput(file))
                {
                    using (var inputStreamReader = new StreamReader(inputStream))
                    {
                        var text = inputStreamReader.ReadToEnd();
                        // Only the serialized text is returned. File names are dropped, so a
                        // caller can only purge by extension, not file by file.
                        ret.Add(text);
                    }
                }
            }
                    
            return ret;
        }

        /// <summary>
        /// Removes all exceptions from isolated storage that were previously stored using the <see cref="Save"/> method.
        /// </summary>
        internal static void PurgeAll(Context context)
        {
            // The match checks only the suffix, so any private file whose name ends in "exception"
            // is deleted too, not just ones written by Save.
            var exceptionFiles = context.FileList().Where(f => f.EndsWith(FileExtension));
            foreach (var file in exceptionFiles)
            {
                context.DeleteFile(file);
            }
        }
    }
}
