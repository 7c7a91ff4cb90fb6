/*
 * Defines the app-wide Android Application subclass, registered via the attribute, whose OnCreate
 * override is empty.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidFENVAREN.Services;


namespace AndroidFENVAREN.UI
{
	[Application()]
	public class FENVARENApplication : Application
	{
		/// <summary>
		/// Wraps an existing Java-side instance from its JNI handle.
		/// </summary>
		public FENVARENApplication(IntPtr doNotUse, Android.Runtime.JniHandleOwnership transfer) : base(doNotUse, transfer) { }
		public FENVARENApplication() { }
		
    public override void OnCreate()
    {	    
    }   
	}
}
