/*
 * Bit flags for a connection. ReadOnly (1) and DontShare (2) combine to 3.
 */
namespace Gda {
	using System;

	[Flags]
	public enum ConnectionOptions {
		None = 0,
		ReadOnly = 1 << 0,
		DontShare = 1 << 1,
	}
}
