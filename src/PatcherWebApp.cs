/*
 * Hosts the patch progress page. Attaching renders a heading, three bar layers and a percentage
 * label, and the page's script then reports back through event ids. Event 1 marks the page ready
 * and starts Program.patcher_thread on a new thread. Event 2 clears the flag, aborts that thread
 * if one was started, and starts Program.patcher_complete_thread. The static instance and ready
 * fields expose the active page and its state to code outside the class.
 */
using System.Threading;

internal class PatcherWebApp : BaseWebApp
{
	public static PatcherWebApp instance = null;
	public static bool ready = false;

	public WebAppBrowser Browser;
	
	private Thread patcherThread;
	private Mutex patcherThreadMutex;
	
	public PatcherWebApp()
	{
		patcherThread = null;
		patcherThreadMutex = null;
		Browser = null;
	}
	
	public override void OnAttach( WebAppBrowser browser )
	{
		// Cleared on each attach, so ready only turns true once the freshly loaded page sends
		// event 1.
		ready = false;
		instance = this;
		Browser = browser;
		
		EmptyBaseHTML( browser );
		
		UpdateHTML( browser, "<script type=\"text/javascript\" src=\"" + WebAppBrowser.ResProtocolBasePath() + "patcher.js\"></script><link rel=\"stylesheet\" type=\"text/css\" href=\"" + WebAppBrowser.ResProtocolBasePath() + "patcher.css\">", "<h1>Aggiornamento</h1><div id=\"PATCHER_BAR\" style=\"background-image:url(" + WebAppBrowser.ResProtocolBasePath() + "IMG_PATCHER_BAR);\"></div><div id=\"PATCHER_BAR1\" style=\"background-image:url(" + WebAppBrowser.ResProtocolBasePath() + "IMG_PATCHER_BAR1);\"></div><div id=\"PATCHER_BAR2\" style=\"background-image:url(" + WebAppBrowser.ResProtocolBasePath() + "IMG_PATCHER_BAR2);\"></div><div id=\"PATCHER_BAR_LBL\">0%</div>" );
	}
	
	public override void OnJavascriptEvent(int eventId)
	{
		if(eventId == 1) // the ui is loaded, now run the patcher thread to accomplish the real work
		{
			ready = true;
			
			patcherThreadMutex = new Mutex();
			
			patcherThread = new Thread(new ThreadStart(Program.patcher_thread));
			patcherThread.Start();
		}
		else if(eventId == 2) // abort the patcher thread, launch the complete thread
		{
			ready = false;
			
			if(patcherThread != null)
				patcherThread.Abort();
			if(patcherThreadMutex != null)
				patcherThreadMutex.Dispose();
			
			new Thread(new ThreadStart(Program.patcher_complete_thread)).Start();
		}
	}
}
