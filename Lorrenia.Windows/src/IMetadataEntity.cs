/*
 * Supplies an entity's metadata, both as a single value and as an array, plus its connection
 * string settings.
 */
using System.Configuration;
using System.Diagnostics.CodeAnalysis;

namespace Lorrenia.Windows
{
	/// <summary>
	///	实体元数据基接口
	/// </summary>
	public interface IMetadataEntity
	{
		IEntityMetadata[] Metadatas { get; }

		IEntityMetadata Metadata { get; }

		ConnectionStringSettings ConnectionSettings { get; }
	}
}
