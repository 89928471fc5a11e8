/// <summary>
/// Base for each page shown in the browser: subclasses build their page in OnAttach and may react
/// to numbered script events. UpdateHTML replaces the whole document with a fixed dark stylesheet
/// plus the given head and body fragments.
/// </summary>
internal abstract class BaseWebApp
{
	public abstract void OnAttach( WebAppBrowser browser );
	
	public virtual void OnJavascriptEvent( int eventId )
	{
	}
	
	protected void EmptyBaseHTML( WebAppBrowser browser )
	{
		UpdateHTML( browser, "", "" );
	}
	
	protected void UpdateHTML( WebAppBrowser browser, string head, string body )
	{
		browser.DocumentText = "<!DOCTYPE html><html><head><meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\"><style>body{background:#1b1c1b;color:#e0e0e0;font-family:Verdana,sans-serif;text-align:center;}button,.toolOpt{background:#2e302e;color:#e0e0e0;border:1px solid #468392;padding:6px 16px;margin-top:8px;cursor:pointer;}</style>" + head + "</head><body>" + body + "</body></html>";
	}
}
