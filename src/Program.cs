/*
 * Builds the fixed-size main window, with a logo strip above an embedded browser, then loads the
 * server info, picks the first page and runs the message loop. patcher_thread downloads each
 * listed patch into the game folder. It resumes from the patch count stored in the registry and
 * records the count after every file. Progress updates and the final page switch go through
 * BeginInvoke, which queues them on the browser's UI thread so these methods can be called from
 * another thread.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using TeldaDex;

internal static class Program
{
	[DllImport( "winmm.dll" )]
	public static extern uint timeBeginPeriod( uint period );
	
	[DllImport( "winmm.dll" )]
	public static extern uint timeEndPeriod( uint period );
	
	[STAThread]
	public static void Main()
	{
		Form form = new Form();
		form.Text = "TeldaDex";
		form.ClientSize = new Size( 500, 480 );
		form.FormBorderStyle = FormBorderStyle.FixedSingle;
		form.MaximizeBox = false;
		form.BackColor = Color.FromArgb( 27, 28, 27 );
		
		WebAppBrowser browser = new WebAppBrowser();
		browser.SetBounds( 0, 80, 500, 400 );
		form.Controls.Add( browser );
		
		// The logo is drawn straight onto the form at (218, 8), inside the 80-pixel strip above
		// the browser; waiting for Shown ensures the window exists.
		form.Shown += delegate { LogoAnim.SetCurrentTarget( form.CreateGraphics(), 218, 8 ); };
		form.FormClosed += delegate
		{
			// Clearing ready first stops Progress from posting to a browser that is being torn
			// down.
			PatcherWebApp.ready = false;
			LogoAnim.UnsetCurrentTarget();
			LogoAnim.Deinit();
		};
		
		// info must be filled before any page is chosen or any patch is read; a failed download
		// throws here, before the window opens.
		TeldaDexController.LoadInfo();
		TeldaDexController.SetCurrentWebApp( browser );
		Application.Run( form );
	}
	
	public static void patcher_thread()
	{
		// Patches are server-relative paths separated by commas; empty entries, for example from a
		// trailing comma, are dropped.
		string[] patches = TeldaDexController.info["patches"].Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries );
		string uoPath = (string)TeldaDexController.Setting( "UOPath" );
		WebClient client = new WebClient();
		// Starts at the stored count of applied patches, or 0 when it is unset: with "a,b" and
		// Patches=1, only b is fetched.
		for( int i = (int)( TeldaDexController.Setting( "Patches" ) ?? 0 ); i < patches.Length; ++i )
		{
			// Reports the share done before each file, for example 0 then 50 for two patches, and
			// 100 after the loop.
			Progress( i * 100 / patches.Length );
			string file = Path.Combine( uoPath, patches[i] );
			// Entries may contain subfolders, so the target directory is created before the
			// download.
			Directory.CreateDirectory( Path.GetDirectoryName( file ) );
			client.DownloadFile( TeldaDexController.server + patches[i], file );
			// The count is saved after each completed download, so an interrupted run restarts at
			// the first file not yet written.
			Registry.SetValue( TeldaDexController.Key, "Patches", i + 1 );
		}
		Progress( 100 );
	}
	
	private static void Progress( int percent )
	{
		WebAppBrowser browser = PatcherWebApp.instance.Browser;
		if( PatcherWebApp.ready )
			browser.BeginInvoke( (MethodInvoker)delegate
			{
				// Document can be null until a page has loaded.
				if( browser.Document != null )
					browser.Document.InvokeScript( "setProgress", new object[] { percent } );
			} );
	}
	
	public static void patcher_complete_thread()
	{
		WebAppBrowser browser = PatcherWebApp.instance.Browser;
		// With updated set, SetCurrentWebApp moves past the patcher to the tools page.
		TeldaDexController.updated = true;
		browser.BeginInvoke( (MethodInvoker)delegate { TeldaDexController.SetCurrentWebApp( browser ); } );
	}
}
