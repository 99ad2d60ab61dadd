// Compile-time definitions, for global settings.
namespace Planetbase
{
	public class Definitions
	{
		// Flag whether debugging code should be compiled in.
		public const bool Debug = false;

		// Flag whether profiling code should be compiled in.
		public const bool Profiling = false;

		// Flag whether debug text should be shown.
		public const bool ShowDebugText = true;

		// The path to the root namespace.
		public const string NamespacePrefix = "Planetbase" + ".";

		// Number of frames to slice updates.
		public const int TimeSlicingFrames = 64;

		// Mask for calculating frame index away from TimeSlicingFrames.
		// Should be TimeSlicingFrames - 1.
		public const int TimeSlicingMask = TimeSlicingFrames - 1;

		// Version number displayed in title.
		public const string VersionNumber = "1.0.5" + " - " + "PiPatcher v1.1";

		// Number of supported quality levels.
		public const int QualityLevels = 4;

		// Version of the savegame format.
		public const int SavegameVersion = 8;
	}
}
