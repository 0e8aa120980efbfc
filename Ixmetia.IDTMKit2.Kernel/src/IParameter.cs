/*
 * Describes one parameter; only Value is writable, while identity, default and address are
 * read-only.
 */
namespace Ixmetia.IDTMKit2.Kernel
{
	public interface IParameter
	{
		string Name { get; }
		string Id { get; }
		string Value { get; set; }
		string DefaultValue { get; }
		int Address { get; }
	}
}
