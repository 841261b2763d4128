/*
 * Declares a callback that receives a key and its value together.
 */
namespace Solterix.Common
{
	public delegate void OptionAction<TKey, TValue>(TKey key, TValue value);
}
