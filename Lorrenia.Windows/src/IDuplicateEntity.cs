/*
 * Adds revert support to an editable entity, with a backup entity and flags for resetting and for
 * revert availability.
 */
namespace Lorrenia.Windows
{
	/// <summary>
	///	持久化的可重复修改实体基接口
	/// </summary>
	public interface IDuplicateEntity : IEditableEntity
	{
		#region Revert

		void Revert();

		bool IsReseting { get; }

		IMetadataEntity BackupEntity { get; }

		bool CanRevert { get; }

		#endregion
	}
}
