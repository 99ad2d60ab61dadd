// Stand-in for the engine: SystemInfo, read from the machine it runs on. There is no graphics
// device: the engine names that case "Null Device".
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

		public static string processorType
		{
			get
			{
				const string cpuInfo = "/proc/cpuinfo";
				string model = File.Exists(cpuInfo) ? File.ReadLines(cpuInfo).FirstOrDefault(line => line.StartsWith("model name")) : null;
				return model != null ? model.Substring(model.IndexOf(':') + 1).Trim() : RuntimeInformation.ProcessArchitecture.ToString();
			}
		}

		public static string graphicsDeviceName { get { return "Null Device"; } }
	}
}
