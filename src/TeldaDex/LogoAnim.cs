/*
 * Plays a 76-frame animation by decoding every frame of the "LogoAnim" image resource into bitmaps
 * once, then drawing the next frame every 48 ms onto the Graphics target that is currently set.
 * All state is static, so there is one shared animation. SetCurrentTarget starts it lazily,
 * UnsetCurrentTarget only stops the drawing while the timer keeps cycling, and Deinit frees the
 * frames and stops the timer.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace TeldaDex
{
    internal class LogoAnim
    {
        static private bool inited = false;
        static private int x = 0;
        static private int y = 0;
        static private Bitmap[] bufferedFrames = null;
        static private int currentFrame = 0;
        static private Timer animTimer = new Timer();
        static private Graphics currentGraphicsRef = null;

        private static void timerEventProcessor(Object myObject, EventArgs myEventArgs)
        {
            // Advances before drawing and wraps at 76, so 75 becomes 76 and resets to 0; one full
            // loop takes 76 × 48 = 3648 ms.
            currentFrame += 1;
            if (currentFrame >= 76)
                currentFrame = 0;
            
            if(currentGraphicsRef != null) 
				currentGraphicsRef.DrawImage( bufferedFrames[currentFrame], x, y );
        }
        
        public static void Init()
        {
			if(inited) return;
			inited = true;
			
			bufferedFrames = new Bitmap[76];
			
			Program.timeBeginPeriod( 48 );
			
			using( Image img = ResourcesManager.LoadImage( "LogoAnim" ) )
			{
				for(int i = 0; i < 76; ++i)
				{
					img.SelectActiveFrame( System.Drawing.Imaging.FrameDimension.Time, i );
					// Copies the active frame into its own bitmap, so the frames outlive the
					// disposed source image.
					bufferedFrames[i] = new Bitmap(img, img.Width, img.Height);
				}
			}
		
			animTimer.Tick += new System.EventHandler(timerEventProcessor);
			animTimer.Interval = 48;
			animTimer.Start();
        }
        
        public static void Deinit()
        {
			if( !inited ) return;
			inited = false;
			
			foreach( Bitmap frame in bufferedFrames ) frame.Dispose();
			bufferedFrames = null;
			
			Program.timeEndPeriod( 48 );
			animTimer.Stop();
			animTimer.Tick -= new System.EventHandler(timerEventProcessor);
        }

        public static void SetCurrentTarget(Graphics graphicsRef, int X, int Y)
        {
			if( !inited ) Init();
			currentGraphicsRef = graphicsRef;
			x = X;
			y = Y;
        }

        public static void UnsetCurrentTarget()
        {
			currentGraphicsRef = null;
        }
    }
}
