/*
 * Lazily creates one shared T per closed generic type with new T() on the first read of Instance,
 * under a lock.
 */
namespace Solterix.Common
{
	public class Singleton<T> where T : class, new()
	{
		protected static T instance;
		protected static readonly object instanceLock = new object();

		public static T Instance
		{
			get
			{
				lock (instanceLock)
				{
					if (instance == null)
					{
						instance = new T();
					}
					return instance;
				}
			}
		}
	}
}
