/*
 * Declares four grouping options; None is zero, so it is the default value.
 */
namespace TypeReferences
{
	public enum ClassGrouping
	{
		None,
		ByNamespace,
		ByNamespaceFlat,
		ByAddComponentMenu
	}
}
