// Stand-in for the Unity engine (UnityEngine): SystemInfo, the machine's memory and graphics figures.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>The figures are settable here, for tests (Unity's are read-only).</summary>
	public sealed class SystemInfo
	{
		/// <summary>Main memory in MB; at the start read from /proc/meminfo (MemTotal).</summary>
		public static int systemMemorySize { get; set; } = ReadSystemMemory();

		/// <summary>Video memory in MB.</summary>
		public static int graphicsMemorySize { get; set; } = 1024;

		/// <summary>Megapixels per second; -1, "unknown", as the engine reports when it cannot tell.</summary>
		public static int graphicsPixelFillrate { get; set; } = -1;

		static int ReadSystemMemory()
		{
			try
			{
				foreach (var line in File.ReadAllLines("/proc/meminfo"))
				{
					if (!line.StartsWith("MemTotal:"))
						continue;
					var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					return (int)(long.Parse(parts[1]) / 1024);
				}
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
			return 4096;
		}

		internal static void ResetState()
		{
			systemMemorySize = ReadSystemMemory();
			graphicsMemorySize = 1024;
			graphicsPixelFillrate = -1;
		}
	}
}
