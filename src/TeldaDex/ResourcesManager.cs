/*
 * Loads an image from the res folder under the application's base directory.
 */
using System;
using System.Drawing;
using System.IO;

namespace TeldaDex
{
	internal static class ResourcesManager
	{
		public static Image LoadImage( string name )
		{
			return Image.FromFile( Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "res", name ) );
		}
	}
}
