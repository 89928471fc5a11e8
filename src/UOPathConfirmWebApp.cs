/// <summary>
/// Asks the user to confirm a UO folder given as a raw 8-bit, null-terminated string pointer. Event
/// 1 stores that path only if the controller judges it a valid UO directory, yet moves on either
/// way. Event 2 opens the folder picker and stores its choice only when the dialog returns true.
/// </summary>
internal class UOPathConfirmWebApp : BaseWebApp
{
	private WebAppBrowser Browser;
	/// <summary>
	/// The pointed-to memory must stay valid while this page is in use, since OnAttach and event 1
	/// both read it.
	/// </summary>
	public unsafe sbyte *path;
	
	public unsafe UOPathConfirmWebApp(sbyte *path)
	{
		Browser = null;
		this.path = path;
	}
	
	public unsafe override void OnAttach( WebAppBrowser browser )
	{
		Browser = browser;
		EmptyBaseHTML( browser );
		
		UpdateHTML( browser, "", "<h1>Installazione</h1><div style=\"color:#cacaca;line-height:22px;margin-bottom:12px;font-size:18px; padding:6px 10px 6px 8px;width:400px;overflow-x:hidden;text-align:center;\">La cartella di Ultima Online è la seguente?</div><div style=\"color:#468392;line-height:23px;width:350px;word-wrap:break-word;margin-bottom:24px;\">" + new string(path) + "</div><button onclick=\"window.external.invokeEvent(1);\">Si, aggiorna</button><br /><button style=\"margin-top:18px;font-size:11px;\" onclick=\"window.external.invokeEvent(2);\">Cambia cartella</button>" );
	}
	
	public unsafe override void OnJavascriptEvent(int eventId)
	{
		if(eventId == 1)
		{
			if( TeldaDex.TeldaDexController.IsValidUODirectory(path) )
				TeldaDex.TeldaDexController.SetUOPath(path);
				
			TeldaDex.TeldaDexController.SetCurrentWebApp( Browser );
		}
		else if(eventId == 2 && TeldaDex.TeldaDexController.ShowUOPathSelectionDialog())
		{
			TeldaDex.TeldaDexController.SetUOPath( TeldaDex.TeldaDexController.UOPathSelectorCurrentFolder );
			TeldaDex.TeldaDexController.SetCurrentWebApp( Browser );
		}
	}
}
