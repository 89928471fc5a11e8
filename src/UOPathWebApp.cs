/*
 * Offers two ways to provide an Ultima Online installation: downloading the installer or picking
 * an existing folder, with the button label and download link taken from the controller's info
 * table. Event 1 shows a modal information box and then opens the link in Internet Explorer. Event
 * 2 stores the folder chosen in the picker and hands the browser back to the controller, while a
 * cancelled dialog leaves the page as it is.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

internal class UOPathWebApp : BaseWebApp
{
	private WebAppBrowser Browser;
	
	private string installer_button;
	private string installer_link;
	
	public UOPathWebApp()
	{
		Browser = null;
		installer_button = "";
		installer_link = "";
		
		TeldaDex.TeldaDexController.info.TryGetValue( "installer_button", out installer_button );
		TeldaDex.TeldaDexController.info.TryGetValue( "installer_link", out installer_link );
	}
	
	public override void OnAttach( WebAppBrowser browser )
	{
		Browser = browser;
		EmptyBaseHTML( browser );
		
		UpdateHTML( browser, "", "<h1>Installazione</h1><div style=\"color:#cacaca;line-height:22px;margin-bottom:19px;font-size:18px; padding:6px 10px 6px 8px;width:400px;overflow-x:hidden;text-align:center;\">Per poter accedere al mondo di TeldaDex<br />devi aver installato Ultima Online. Puoi scaricare l'installer ufficiale di seguito gratuitamente o selezionare la cartella dove è attualmente installato.</div><button onclick=\"window.external.invokeEvent(1);\">" + installer_button + "</button><br /><button style=\"margin-top:18px;font-size:11px;\" onclick=\"window.external.invokeEvent(2);\">Seleziona cartella</button>" );
	}
	
	public unsafe override void OnJavascriptEvent(int eventId)
	{
		if(eventId == 1)
		{
			MessageBox.Show("Se desideri installare il gioco solo per accedere a TeldaDex, durante l'installazione puoi:\n\n" +
						    "1) Evitare di scaricare le patches ufficiali\n\n" + 
						    "2) Evitare di creare un account di UO ufficiale",
						    "TeldaDex", MessageBoxButtons.OK, MessageBoxIcon.Information);
			
			Uri link;
			// Only an absolute http or https link is launched, so an empty, missing or
			// other-scheme value skips the browser after the message box; the URI is quoted as one
			// argument.
			if( Uri.TryCreate( installer_link, UriKind.Absolute, out link ) &&
				( link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps ) )
			{
				ProcessStartInfo info = new ProcessStartInfo();
				info.FileName = "IEXPLORE.EXE";
				info.Arguments = "\"" + link.AbsoluteUri + "\"";
				Process.Start(info);
			}
		}
		else if(eventId == 2 && TeldaDex.TeldaDexController.ShowUOPathSelectionDialog())
		{
			TeldaDex.TeldaDexController.SetUOPath( TeldaDex.TeldaDexController.UOPathSelectorCurrentFolder );
			TeldaDex.TeldaDexController.SetCurrentWebApp( Browser );
		}
	}
} 
