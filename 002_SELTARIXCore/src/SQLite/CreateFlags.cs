/*
 * Bit flags: AllImplicit (3) equals ImplicitPK (1) combined with ImplicitIndex (2).
 */
namespace SQLite {
	using System;
	
	
	[Flags()]
	public enum CreateFlags {
		None = 0,
		ImplicitPK = 1,
		ImplicitIndex = 2,
		AllImplicit = 3,
		AutoIncPK = 4,
	}
}
