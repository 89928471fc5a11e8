/// <summary>
/// Shows the terms text and the button label read from the controller's info table. It treats any
/// event from the page as acceptance, calling AcceptTOS and then handing the browser back to the
/// controller.
/// </summary>
internal class TosWebApp : BaseWebApp
{
	private WebAppBrowser Browser;
	
	private string tos_text;
	private string tos_button;
	
	public TosWebApp()
	{
		Browser = null;
		tos_text = "";
		tos_button = "";
		
		TeldaDex.TeldaDexController.info.TryGetValue( "tos_text", out tos_text );
		TeldaDex.TeldaDexController.info.TryGetValue( "tos_button", out tos_button );
	}
	
	public override void OnAttach( WebAppBrowser browser )
	{
		Browser = browser;
		EmptyBaseHTML( browser );
		
		// The button clears its own handler before invoking, so a second click sends nothing.
		UpdateHTML( browser, "", "<h1>TeldaDex</h1><div style=\"background-color:#131413;border:1px solid #2e302e;color:#cacaca;line-height:20px;margin-bottom:18px; padding:6px 10px 6px 8px;width:400px;height:150px;overflow:scroll;overflow-x:hidden;text-align:left;\">" + tos_text + "</div><button onclick=\"this.onclick=null; window.external.invokeEvent(1);\">" + tos_button + "</button>" );
	}
	
	public override void OnJavascriptEvent(int eventId)
	{
		TeldaDex.TeldaDexController.AcceptTOS();
		TeldaDex.TeldaDexController.SetCurrentWebApp(Browser);
	}
}
