using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal static class Module1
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
		
		form.Shown += delegate { TeldaDex.LogoAnim.SetCurrentTarget( form.CreateGraphics(), 218, 8 ); };
		form.FormClosed += delegate
		{
			TeldaDex.LogoAnim.UnsetCurrentTarget();
			TeldaDex.LogoAnim.Deinit();
		};
		
		TeldaDex.TeldaDexController.LoadInfo();
		TeldaDex.TeldaDexController.SetCurrentWebApp( browser );
		Application.Run( form );
	}
	
	public static void patcher_thread()
	{
	}
	
	public static void patcher_complete_thread()
	{
	}
}
