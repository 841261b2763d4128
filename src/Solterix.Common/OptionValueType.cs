/*
 * Says whether an option takes no value, an optional value or a required value.
 */
namespace Solterix.Common
{
	public enum OptionValueType
	{
		None,
		Optional,
		Required,
	}
}
