/*
 * Browser control that exposes itself to page script as window.external, so script can call
 * invokeEvent to pass numbered events to the attached page object.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

[ComVisible( true )]
public class WebAppBrowser : WebBrowser
{
	internal BaseWebApp WebApp;
	
	public WebAppBrowser()
	{
		ObjectForScripting = this;
	}
	
	public static string ResProtocolBasePath()
	{
		// File URI of the res folder with a trailing slash, usable as a base for relative resource
		// links.
		return new Uri( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "res" ) + "/" ).AbsoluteUri;
	}
	
	public void invokeEvent( int eventId )
	{
		WebApp.OnJavascriptEvent( eventId );
	}
}
