/*
 * Attribute subtype that passes a foreign key and load mode unchanged to its base.
 */
namespace Lorrenia.Windows.Common{
    public class AggregatedEntityAttribute : AffiliatedDataAttribute
    {
        public AggregatedEntityAttribute(string foreignKey, ELoadMode loadMode) : base(foreignKey, loadMode)
        {
        }
    }
}
