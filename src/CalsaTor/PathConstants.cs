/*
 * Fixed paths, computed once when the type is first used: log and data folders under the
 * machine-wide application data folder, and the Languages folder and launcher executable under the
 * application's base directory.
 */
using System;
using System.IO;

namespace CalsaTor
{
	public static class PathConstants
	{
		/// <summary>
		/// A bare file name, not combined with LogDir here.
		/// </summary>
		public static readonly string LogFile = "MelraZo.log";
		public static readonly string LogDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Ixtelin\MelraZo\Log");
		public static readonly string DataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Ixtelin\MelraZo");
		public static readonly string LanguagesDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages");
		public static readonly string LauncherPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MelraZo.exe");
	}
}
