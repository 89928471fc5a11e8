/*
 * Each test works in a new temporary folder, which is served to the app as a file: URI for the
 * info and patch files. Setup clears the app's registry settings and the detected install path,
 * then reloads info. Answer closes dialogs and windows from a timer. Tool writes logging scripts
 * into the folder and puts the folder first on PATH. Until polls while pumping messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using TeldaDex;
using Xunit;

public class TeldaDexTests
{
	const string UOKey = "SOFTWARE\\Origin Worlds Online\\Ultima Online\\1.0";
	
	/// <summary>
	/// xUnit creates a new instance for each test, so every test gets its own folder, browser and
	/// answer list.
	/// </summary>
	string dir = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() );
	WebAppBrowser browser = new WebAppBrowser();
	List<string> answered = new List<string>();
	
	public TeldaDexTests()
	{
		Directory.CreateDirectory( dir );
		// The default info has terms text and an empty patch list, so nothing is fetched unless a
		// test sets patches.
		File.WriteAllText( dir + "/info", "tos_text=Regole\npatches=\n" );
		// With no saved settings and no detected path, every test starts at the terms page.
		Registry.CurrentUser.DeleteSubKeyTree( "Software\\TeldaDex", false );
		Registry.LocalMachine.CreateSubKey( UOKey ).DeleteValue( "ExePath", false );
		// The ':' separator puts dir first on a Unix-style PATH, so programs written by Tool are
		// found before any others.
		Environment.SetEnvironmentVariable( "PATH", dir + ":" + Environment.GetEnvironmentVariable( "PATH" ) );
		TeldaDexController.server = new Uri( dir + "/" ).AbsoluteUri;
		TeldaDexController.updated = false;
		TeldaDexController.LoadInfo();
	}
	
	void Answer( Action action )
	{
		// A WinForms timer ticks on the UI thread only while a message loop runs, such as a modal
		// dialog or Application.Run, so it answers whatever window the action opens.
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		timer.Tick += delegate
		{
			foreach( Form form in Application.OpenForms.Cast<Form>().ToArray() )
			{
				// Records each open form as its title plus the page class names of its browsers,
				// for example "TeldaDex TosWebApp"; a form with no browser gives "TeldaDex ".
				answered.Add( form.Text + " " + string.Concat( form.Controls.OfType<WebAppBrowser>().Select( b => b.WebApp.GetType().Name ) ) );
				if( form.Modal )
					form.DialogResult = DialogResult.OK;
				else
					form.Close();
			}
		};
		timer.Start();
		action();
		timer.Dispose();
	}
	
	void Tool( string program )
	{
		// The script appends its arguments to dir/opened, so a test can read what the app
		// launched.
		File.WriteAllText( dir + "/" + program, "#!/bin/sh\necho \"$@\" >> " + dir + "/opened\n" );
		Process.Start( "chmod", "+x " + dir + "/" + program ).WaitForExit();
	}
	
	void Until( Func<bool> done )
	{
		// Polls up to 50 times at 100 ms, about five seconds, pumping messages so BeginInvoke
		// callbacks run; on timeout it returns quietly and the next assert fails.
		for( int i = 0; i < 50 && !done(); ++i )
		{
			Application.DoEvents();
			Thread.Sleep( 100 );
		}
	}
	
	string Opened()
	{
		Until( () => File.Exists( dir + "/opened" ) );
		return File.ReadAllText( dir + "/opened" );
	}
	
	void Show( Type page )
	{
		TeldaDexController.SetCurrentWebApp( browser );
		Assert.IsType( page, browser.WebApp );
	}
	
	[Fact]
	public void MainOpensTheWindowWithTheTerms()
	{
		File.WriteAllText( dir + "/info", "tos_text=Nuove regole\n" );
		// Main runs the real message loop, and Answer ends it by closing the main window.
		Answer( Program.Main );
		Assert.Equal( "Nuove regole", TeldaDexController.info["tos_text"] );
		Assert.Contains( "TeldaDex TosWebApp", answered );
	}
	
	[Fact]
	public void AcceptedTermsAreRemembered()
	{
		Show( typeof( TosWebApp ) );
		// After event 1 on the terms page, a fresh page choice must skip the terms.
		browser.invokeEvent( 1 );
		Assert.IsType<UOPathWebApp>( browser.WebApp );
		Show( typeof( UOPathWebApp ) );
	}
	
	[Fact]
	public void TheInstallerOpensOnlyAWebLink()
	{
		Tool( "IEXPLORE.EXE" );
		TeldaDexController.AcceptTOS();
		// Both links go through the same page, but only the https one may reach the logged browser
		// program.
		foreach( string link in new[] { "file:///etc/passwd", "https://teldadex.example/uo" } )
		{
			TeldaDexController.info["installer_link"] = link;
			Show( typeof( UOPathWebApp ) );
			Answer( () => browser.invokeEvent( 1 ) );
		}
		Assert.Contains( "TeldaDex ", answered );
		Assert.Equal( "https://teldadex.example/uo\n", Opened() );
	}
	
	[Fact]
	public void OnlyAGameFolderIsChosen()
	{
		TeldaDexController.AcceptTOS();
		Show( typeof( UOPathWebApp ) );
		// The picker opens at dir and Answer confirms it; without client.exe the folder is
		// rejected, a message box appears and the page stays.
		TeldaDexController.UOPathSelectorCurrentFolder = dir;
		Answer( () => browser.invokeEvent( 2 ) );
		Assert.Contains( "TeldaDex ", answered );
		Assert.IsType<UOPathWebApp>( browser.WebApp );
		
		File.WriteAllText( dir + "/client.exe", "" );
		answered.Clear();
		Answer( () => browser.invokeEvent( 2 ) );
		Assert.DoesNotContain( "TeldaDex ", answered );
		Assert.Equal( dir, TeldaDexController.Setting( "UOPath" ) );
		Assert.IsType<PatcherWebApp>( browser.WebApp );
	}
	
	[Fact]
	public void TheDetectedFolderIsKeptOnlyWhileValid()
	{
		TeldaDexController.AcceptTOS();
		// ExePath names the executable, and the app keeps only its folder.
		Registry.LocalMachine.CreateSubKey( UOKey ).SetValue( "ExePath", dir + "/client.exe" );
		File.WriteAllText( dir + "/client.exe", "" );
		Show( typeof( UOPathConfirmWebApp ) );
		// Deleting client.exe after the page is shown checks that confirming checks the folder
		// again.
		File.Delete( dir + "/client.exe" );
		browser.invokeEvent( 1 );
		Assert.Null( TeldaDexController.Setting( "UOPath" ) );
		Assert.IsType<UOPathWebApp>( browser.WebApp );
		
		File.WriteAllText( dir + "/client.exe", "" );
		Show( typeof( UOPathConfirmWebApp ) );
		browser.invokeEvent( 1 );
		Assert.Equal( dir, TeldaDexController.Setting( "UOPath" ) );
		Assert.IsType<PatcherWebApp>( browser.WebApp );
	}
	
	void Update()
	{
		Directory.CreateDirectory( dir + "/Razor/Macros" );
		File.WriteAllText( dir + "/a", "A" );
		File.WriteAllText( dir + "/Razor/Macros/b", "B" );
		Directory.CreateDirectory( dir + "/game" );
		File.WriteAllText( dir + "/game/client.exe", "" );
		// The second patch sits in a subfolder, which checks that directories are created.
		TeldaDexController.info["patches"] = "a,Razor/Macros/b";
		TeldaDexController.AcceptTOS();
		TeldaDexController.SetUOPath( dir + "/game" );
		Show( typeof( PatcherWebApp ) );
		// BeginInvoke needs a window handle, which CreateControl creates.
		browser.CreateControl();
		browser.invokeEvent( 1 );
		// Returns once both patches are recorded in the registry.
		Until( () => 2.Equals( TeldaDexController.Setting( "Patches" ) ) );
		Assert.Equal( "B", File.ReadAllText( dir + "/game/Razor/Macros/b" ) );
	}
	
	[Fact]
	public void TheUpdateSavesThePatchesThenShowsTheTools()
	{
		Update();
		Assert.Equal( "A", File.ReadAllText( dir + "/game/a" ) );
		browser.invokeEvent( 2 );
		Until( () => browser.WebApp is ToolsWebApp );
		Assert.IsType<ToolsWebApp>( browser.WebApp );
	}
	
	[Fact]
	public void OnlyPatchesNotYetCountedAreDownloaded()
	{
		// With the count already at 1, patch a is skipped and only b is fetched.
		Registry.SetValue( TeldaDexController.Key, "Patches", 1 );
		Update();
		Assert.False( File.Exists( dir + "/game/a" ) );
	}
	
	[Fact]
	public void TheToolsOpenTheFoldersWriteTheShortcutAndReapplyTheUpdates()
	{
		Tool( "explorer.exe" );
		File.WriteAllText( dir + "/client.exe", "" );
		TeldaDexController.AcceptTOS();
		TeldaDexController.SetUOPath( dir );
		TeldaDexController.updated = true;
		Show( typeof( ToolsWebApp ) );
		browser.invokeEvent( 1 );
		Assert.Equal( Path.Combine( dir, "Razor", "Macros" ) + "\n", Opened() );
		
		string shortcut = Environment.GetFolderPath( Environment.SpecialFolder.DesktopDirectory ) + "/TeldaDex.url";
		File.Delete( shortcut );
		browser.invokeEvent( 3 );
		// The shortcut must point at the application's assembly as a file URI.
		Assert.Contains( "URL=" + new Uri( typeof( ToolsWebApp ).Assembly.Location ).AbsoluteUri + "\r\n", File.ReadAllText( shortcut ) );
		
		browser.invokeEvent( 5 );
		// Event 5 resets the count to 0 and returns to the patcher page.
		Assert.Equal( 0, TeldaDexController.Setting( "Patches" ) );
		Assert.IsType<PatcherWebApp>( browser.WebApp );
	}
}
