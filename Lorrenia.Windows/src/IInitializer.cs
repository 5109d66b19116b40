/*
 * Declares a one-argument initialization step for a given argument type.
 */
namespace Lorrenia.Windows
{
	public interface IInitializer<T>
	{
		#region Initialize

		void Initialize(T args);

		#endregion
	}
}
