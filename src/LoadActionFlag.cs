/*
 * Flags for a load action: it can run multithreaded, or it is nonblocking.
 */
namespace Archmage {
	public enum LoadActionFlag{
		CanMultithread,
		Nonblocking
	}
}
