namespace Lorrenia.Windows.Common
{
	public enum EDBConstraint
	{
		/// <summary>
		///	唯一
		/// </summary>
		Unique,
		/// <summary>
		///	检查
		/// </summary>
		Check,
	}

	/// <summary>
	///	获取时限枚举：当获取映射的数据库列值；读取时，编辑时，更新时
	/// </summary>
	[System.Flags]
	public enum EFetchTime
	{
		/// <summary>
		/// Zero, the value when neither Insert nor Update is set.
		/// </summary>
		Read = 0,
		Insert = 1,
		Update = 2,
	}

	public enum EFilterComparer
	{
		/// <summary>
		/// 组 is 0 and groups other filters rather than comparing a value.
		/// </summary>
		组 = 0,
		等于,
		不等于,
		大于,
		大于等于,
		小于,
		小于等于,
		开头为,
		结尾为,
		包含,
		不包含,
		/// <summary>
		/// Range comparisons take two bounds.
		/// </summary>
		范围之内,
		排除范围,
		/// <summary>
		/// Null tests take no value.
		/// </summary>
		为空,
		不为空,
	}

	public enum EFilterValueType
	{
		Boolean,
		Digit,
		Enum,
		String,
		Date,
		Time,
		DateTime,
	}

	/// <summary>
	///	磁盘加载方式
	/// </summary>
	public enum ELoadMode
	{
		/// <summary>
		///	该实体继承父实体磁盘加载方式
		/// </summary>
		Attach,
		/// <summary>
		///	同步：占用UI线程不返回
		/// </summary>
		Synchronize,
		/// <summary>
		///	异步：不占用UI线程立即返回
		/// </summary>
		Asynchronize,
		/// <summary>
		///	外部数据
		/// </summary>
		OuterSource,
	}

	/// <summary>
	///	主键字段枚举
	/// </summary>
	public enum EPrimeFieldMode
	{
		/// <summary>
		/// Ordinal values are set explicitly, so keep them unchanged when adding members.
		/// </summary>
		Auto = 0,
		Manual = 1,
		ForeignKey = 2,
	}

	public enum EQueryType
	{
		/// <summary>
		/// Decides how query text is run: plain SQL, a view or function, or a stored procedure.
		/// </summary>
		Text,
		ViewOrFunction,
		StoredProcedure,
	}
}
