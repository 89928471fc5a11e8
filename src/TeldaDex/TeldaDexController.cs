/*
 * Holds shared state and settings: the server's info, read as key=value lines, and per-user
 * registry values for accepted terms, game folder and applied patch count. It also runs the folder
 * picker. SetCurrentWebApp checks these values in order to choose the page: terms, then game
 * folder, then patching, then tools.
 */
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace TeldaDex
{
	internal static class TeldaDexController
	{
		public const string Key = "HKEY_CURRENT_USER\\Software\\TeldaDex";
		
		/// <summary>
		/// Resource names such as info are appended directly to this value, so it must end with a
		/// separator.
		/// </summary>
		public static string server = ConfigurationManager.AppSettings["server"];
		public static Dictionary<string, string> info = new Dictionary<string, string>();
		/// <summary>
		/// Starting folder for the picker; it keeps the last choice even when that choice was
		/// rejected.
		/// </summary>
		public static string UOPathSelectorCurrentFolder = "";
		/// <summary>
		/// Kept only in memory, so each start of the program shows the patcher page again.
		/// </summary>
		public static bool updated = false;
		
		public static void LoadInfo()
		{
			WebClient client = new WebClient();
			client.Encoding = Encoding.UTF8;
			foreach( string line in client.DownloadString( server + "info" ).Split( '\n' ) )
			{
				// Lines without '=' or with an empty key are skipped. The value is trimmed, which
				// also drops the '\r' of CRLF lines, and a repeated key keeps its last value:
				// "tos_text=Regole" stores "Regole".
				int i = line.IndexOf( '=' );
				if( i > 0 )
					info[line.Substring( 0, i )] = line.Substring( i + 1 ).Trim();
			}
		}
		
		public static object Setting( string name )
		{
			// Returns null when the key or the value is missing, which callers treat as unset.
			return Registry.GetValue( Key, name, null );
		}
		
		public static void AcceptTOS()
		{
			Registry.SetValue( Key, "TOS", 1 );
		}
		
		public static bool IsValidUODirectory( string path )
		{
			return !string.IsNullOrEmpty( path ) && File.Exists( Path.Combine( path, "client.exe" ) );
		}
		
		public static unsafe bool IsValidUODirectory( sbyte *path )
		{
			// The sbyte* overloads read a null-terminated 8-bit string and forward to the string
			// versions.
			return IsValidUODirectory( new string( path ) );
		}
		
		public static void SetUOPath( string path )
		{
			Registry.SetValue( Key, "UOPath", path );
		}
		
		public static unsafe void SetUOPath( sbyte *path )
		{
			SetUOPath( new string( path ) );
		}
		
		public static bool ShowUOPathSelectionDialog()
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			dialog.SelectedPath = UOPathSelectorCurrentFolder;
			if( dialog.ShowDialog() != DialogResult.OK )
				return false;
			
			UOPathSelectorCurrentFolder = dialog.SelectedPath;
			// Only a folder holding client.exe returns true; any other choice shows an error box
			// and returns false.
			if( IsValidUODirectory( UOPathSelectorCurrentFolder ) )
				return true;
			
			MessageBox.Show( "La cartella selezionata non contiene Ultima Online.", "TeldaDex", MessageBoxButtons.OK, MessageBoxIcon.Error );
			return false;
		}
		
		public static unsafe void SetCurrentWebApp( WebAppBrowser browser )
		{
			BaseWebApp app;
			
			// Only whether the TOS value exists is checked, not what it holds.
			if( Setting( "TOS" ) == null )
				app = new TosWebApp();
			else if( !IsValidUODirectory( (string)Setting( "UOPath" ) ) )
			{
				// Without a valid saved folder, the install path from the machine registry is
				// tried. A missing ExePath gives a null directory, which IsValidUODirectory
				// rejects, so the manual folder page is shown.
				string detected = Path.GetDirectoryName( (string)Registry.GetValue( "HKEY_LOCAL_MACHINE\\SOFTWARE\\Origin Worlds Online\\Ultima Online\\1.0", "ExePath", null ) );
				app = IsValidUODirectory( detected ) ? (BaseWebApp)new UOPathConfirmWebApp( (sbyte *)Marshal.StringToHGlobalAnsi( detected ) ) : new UOPathWebApp();
			}
			else if( !updated )
				app = new PatcherWebApp();
			else
				app = new ToolsWebApp();
			
			// WebApp is assigned before OnAttach so invokeEvent reaches the new page from the
			// start.
			browser.WebApp = app;
			app.OnAttach( browser );
		}
	}
}
