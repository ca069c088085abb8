/*
 * Maps achievement kinds to fixed unsigned values, each tagged with an upper-case Description
 * string.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
	public enum AchievementType : uint
	{
		[Description("UNKNOWN")]
		Unknown = 0,
		[Description("SIMPLE")]
		Simple = 1,
		[Description("BITFIELD")]
		Bitfield = 2,
		[Description("COUNT")]
		Count = 3,
	}
}
