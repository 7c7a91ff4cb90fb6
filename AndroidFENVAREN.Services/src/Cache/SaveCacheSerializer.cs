/*
 * Writes a SaveCache as JSON to a file in the app's private storage and reads it back, using the
 * GALRALIX formatter. Write errors are logged and not rethrown, so a caller of SerializeData
 * carries on as if the write worked. Reading never throws for a missing file or a failed
 * deserialization: both cases give a new, empty SaveCache. Both methods close their stream in a
 * finally block.
 */
using System;
using System.Linq;
using System.IO;

using Android.Content;
using Android.Util;

using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace AndroidFENVAREN.Services.Cache
{
    class SaveCacheSerializer
    {

        public void SerializeData (Context context, string filename, SaveCache saveCache)
        {
            // FileCreationMode.Private replaces any existing file, so each call rewrites the whole
            // queue. The file is opened outside the try, so an error while opening it reaches the
            // caller.
            Stream fileOut = context.OpenFileOutput (filename, FileCreationMode.Private);
            FormatterBase formatter = FormatterBase.Create (GALRALIX.LordaLin.SingleMalt.Serialization.SerializationFormat.Json);

            try {
                formatter.Serialize (fileOut, saveCache);
            } catch (Exception exception) {
                // The exception is logged and not rethrown. Its inner exception is logged too when
                // present, since that often carries the real cause.
                Log.Error ("SaveCacheSerializer - SerializeData", exception.Message);
                Log.Error ("SaveCacheSerializer - SerializeData", exception.StackTrace);
                if (exception.InnerException != null) {
                    Log.Error ("SaveCacheSerializer - SerializeData", exception.InnerException.Message);
                    Log.Error ("SaveCacheSerializer - SerializeData", exception.InnerException.StackTrace);
                }
            } finally {
                // The stream is closed after both success and failure.
                fileOut.Close ();
            }
        }

        public SaveCache RetrieveData (Context context, string filename)
        {
            Log.Debug ("SaveCacheSerializer", "Retrieving data");
            //Chance for no preference file if first time, return no data
            if (!context.FileList ().Contains (filename)) {
                // A missing file is the normal state before anything has been queued, so an empty
                // cache is returned.
                Log.Debug ("SaveCacheSerializer", "No file, returning new object");
                return new SaveCache ();
            }

            //Load data from file
            Stream fileIn = context.OpenFileInput (filename);
            Log.Debug ("SaveCacheSerializer", "File {0} opened", filename);
            FormatterBase formatter = FormatterBase.Create (GALRALIX.LordaLin.SingleMalt.Serialization.SerializationFormat.Json);

            try {
                // The whole file is read into a string first, because the formatter deserializes
                // from text here.
                StreamReader sr = new StreamReader (fileIn);
                string data = sr.ReadToEnd ();

                SaveCache resultCache = formatter.Deserialize<SaveCache> (data);

                return resultCache;

            } catch (Exception exception) {
                Log.Error ("SaveCacheSerializer - RetrieveData", exception.Message);
                Log.Error ("SaveCacheSerializer - RetrieveData", exception.StackTrace);
                if (exception.InnerException != null) {
                    Log.Error ("SaveCacheSerializer - RetrieveData", exception.InnerException.Message);
                    Log.Error ("SaveCacheSerializer - RetrieveData", exception.InnerException.StackTrace);
                }
            } finally {
                fileIn.Close ();
            }

            // This line runs only after the catch. A file that cannot be read yields an empty
            // cache, and the next SerializeData then writes over it.
            return new SaveCache ();
        }
    }
}
