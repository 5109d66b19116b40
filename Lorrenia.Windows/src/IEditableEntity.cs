/*
 * Describes an entity that a WPF edit form can bind to. It tracks changes through self, whole and
 * any-changed flags, and reports errors through IDataErrorInfo and two error flags. It can commit
 * or roll back edits, and it saves through a provider or synchronously, both returning the
 * ESaveResult tuple.
 */
using Lorrenia.Data;
using System;
using System.ComponentModel;

namespace Lorrenia.Windows
{
	/// <summary>
	///	持久化的可编辑实体基类，此接口可绑定于WPF的编辑界面
	/// </summary>
	public interface IEditableEntity : IDeletableEntity, INotifyPropertyChanging, IDataErrorInfo
	{
		#region is/has

		bool IsNew { get; set; }

		bool HasError { get; }

		bool HaveAnyErrors { get; }

		bool IsSelfChanged { get; }

		bool IsChanged { get; }

		bool AreAnyChanged { get; }

		bool CanSave { get; }

		#endregion
		#region Edit/CommitEdit/RollbackEdit

		void CommitEdit();

		void CommitEditSingly();

		void RollbackEdit();

		#endregion
		#region save

		Tuple<ESaveResult, Exception, IDeletableEntity> SaveWithDataProvider(IDataProvider dp);

		Tuple<ESaveResult, Exception, IDeletableEntity> SaveSync();

		#endregion
		#region set

		short OrderNo { get; set; }

		#endregion
	}
}
