/*
 * Shows a tools menu whose five entries each send an event id back to this class. Ids 1 and 2 open
 * Razor's Macros or Profiles folder under the configured UO path in Explorer. Ids 3 and 4 write a
 * TeldaDex.url shortcut to the desktop or to a TeldaDex Start menu folder. Id 5 resets the stored
 * patch counter and hands the browser back to the controller.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

internal class ToolsWebApp : BaseWebApp
{
	private WebAppBrowser Browser;
	
	public ToolsWebApp()
	{
		Browser = null;
	}
	
	public override void OnAttach( WebAppBrowser browser )
	{
		Browser = browser;
		EmptyBaseHTML( browser );
		
		UpdateHTML( browser, "", "<h1 style=\"margin-bottom:20px;\">Strumenti</h1><div style=\"width:350px;height:183px;overflow:scroll;overflow-x:hidden;text-align:center;\"><div onclick=\"window.external.invokeEvent(1);\" class=\"toolOpt\" style=\"margin-top:0px;\">Apri la cartella delle Macro di Razor</div><div onclick=\"window.external.invokeEvent(2);\" class=\"toolOpt\">Apri la cartella dei Profili di Razor</div><div onclick=\"window.external.invokeEvent(3);\" class=\"toolOpt\">Crea un collegamento sul Desktop</div><div onclick=\"window.external.invokeEvent(4);\" class=\"toolOpt\">Aggiungi voci al menu di avvio</div><div onclick=\"window.external.invokeEvent(5);\" class=\"toolOpt\">Riapplica tutti gli aggiornamenti</div></div>" );
	}
	
	public override void OnJavascriptEvent(int eventId)
	{
		// Any id up to 2 lands here, and only 1 picks Macros, so 0 or negative ids open Profiles;
		// the path is quoted so that spaces stay inside one argument.
		if(eventId <= 2)
			Process.Start( "explorer.exe", "\"" + Path.Combine( (string)TeldaDex.TeldaDexController.Setting( "UOPath" ), "Razor", eventId == 1 ? "Macros" : "Profiles" ) + "\"" );
		else if(eventId == 3)
			WriteShortcut( Environment.GetFolderPath( Environment.SpecialFolder.DesktopDirectory ) );
		else if(eventId == 4)
			WriteShortcut( Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.Programs ), "TeldaDex" ) );
		else if(eventId == 5)
		{
			Registry.SetValue( TeldaDex.TeldaDexController.Key, "Patches", 0 );
			TeldaDex.TeldaDexController.updated = false;
			TeldaDex.TeldaDexController.SetCurrentWebApp( Browser );
		}
	}
	
	private void WriteShortcut( string folder )
	{
		Directory.CreateDirectory( folder );
		// An existing shortcut is overwritten; its target is the running assembly's path as a file
		// URI.
		File.WriteAllText( Path.Combine( folder, "TeldaDex.url" ), "[InternetShortcut]\r\nURL=" + new Uri( typeof( ToolsWebApp ).Assembly.Location ).AbsoluteUri + "\r\n" );
	}
}
