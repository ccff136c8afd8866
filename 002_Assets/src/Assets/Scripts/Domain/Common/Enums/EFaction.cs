/*
 * Factions known to the domain, with Unknown at 0 as the default value.
 */
namespace UI.Common {
	public enum EFaction {
		Unknown = 0,
		Knights = 1,
		Academy = 2
	}
}
