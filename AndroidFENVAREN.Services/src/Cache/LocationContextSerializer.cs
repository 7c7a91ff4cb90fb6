/*
 * Reads and writes the single cached LocalDataContext as JSON in the app's private file storage
 * under one fixed file name. Errors in either direction are logged and not thrown. A failed or
 * empty read returns null, which callers treat the same as having no cache.
 */
using System;
using System.Linq;
using System.IO;
using Android.Content;
using Android.Util;

using GALRALIX.LordaLin.SingleMalt.Serialization;

namespace AndroidFENVAREN.Services.Cache
{
    public class LocationContextSerializer
	{
		/// <summary>
		/// One name shared by CacheExists, RetrieveData and SerializeData, so the device holds at
		/// most one cached context.
		/// </summary>
		private const string DataFile = "FENVAREN.data";
		
		public void SerializeData(Context context, LocalDataContext localLocationContext)
		{
			// Private mode replaces an existing file of this name, so each call overwrites the
			// previous cache.
			var stream = context.OpenFileOutput (DataFile, FileCreationMode.Private);
			var formatter = FormatterBase.Create (SerializationFormat.Json, false);
			
			try
			{
				formatter.Serialize (stream, localLocationContext);
			}
			catch(Exception ex)
			{
				Log.Error ("LocationContextSerializer", ex.GetType().Name);
				Log.Error ("LocationContextSerializer", ex.Message);
				Log.Error ("LocationContextSerializer", ex.StackTrace);
				if(ex.InnerException != null)
                {
                    Log.Error("LocationContextSerializer", ex.InnerException.Message);
                    Log.Error("LocationContextSerializer", ex.InnerException.StackTrace);
                }
			}
			finally
			{
				stream.Close ();
			}
		}
		
		/// <summary>
		/// Returns null for a missing file, an empty file or any deserialization error, and the
		/// stream is closed in each case.
		/// </summary>
		public LocalDataContext RetrieveData(Context context)
		{
            Log.Debug("LocationContextSerializer", "Retrieving stored context");
            if (!CacheExists(context))
			    return null;

            var stream = context.OpenFileInput(DataFile);
			var formatter = FormatterBase.Create (SerializationFormat.Json, false);

			try
			{
				// The formatter is given the file contents read as text, matching the
				// string overload of Deserialize.
				using(var reader = new StreamReader(stream))
				{
					var text = reader.ReadToEnd();
					if(text.Length > 0)
					{
                        Log.Debug("LocationContextSerializer", "Has data, length: {0}", text.Length);
						var data = formatter.Deserialize<LocalDataContext>(text);
						return data;
					}
				}
			}
			catch(Exception ex)
			{
				Log.Error ("LocationContextSerializer", ex.Message);
				Log.Error ("LocationContextSerializer", ex.StackTrace);
				if(ex.InnerException != null)
                {
                    Log.Error("LocationContextSerializer", ex.InnerException.Message);
                    Log.Error("LocationContextSerializer", ex.InnerException.StackTrace);
                }
			}
			finally
			{
				stream.Close ();
			}
            Log.Debug("LocationContextSerializer", "Returning null context");
            return null;
		}
		
		public bool CacheExists(Context context)
		{
			// Matches the exact name in the app's file list; an empty file still counts, and
			// RetrieveData then returns null.
			return context.FileList().Contains(DataFile);
		}
	}
}
