/*
 * Regular is 0 with no bit set, so HasFlag(Regular) is always true.
 */
using System;

[Flags]
public enum WaypointType
{
	Regular = 0x0,
	Idle = 0x1
}
