/*
 * Validates the check period as one group: it reads the pending hours, minutes and seconds from
 * the binding group, requires each one to be a byte, and rejects any total shorter than
 * cMinCheckingDuration seconds.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace D_Product
{
    /// <summary>
    /// 检查周期检查
    /// </summary>
    public class CheckingPeriodRule : ValidationRule
    {
        /// <summary>
        /// The shortest allowed period, in seconds. The main window also uses it to decide when to
        /// strike through the check-login texts.
        /// </summary>
        public const int cMinCheckingDuration = 10;

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var bindingGroup = value as BindingGroup;

            object h, m, s;

            if(!bindingGroup.TryGetValue(bindingGroup.Items[0], "CheckingHours", out h) ||
                !bindingGroup.TryGetValue(bindingGroup.Items[0], "CheckingMinutes", out m) ||
                !bindingGroup.TryGetValue(bindingGroup.Items[0], "CheckingSeconds", out s))

                return new ValidationResult(false, "检查周期不能为空");

            // Each value must be a boxed byte exactly, so an int or a string fails here.
            if (!(h is byte) || !(m is byte) || !(s is byte))
            {
                return new ValidationResult(false, "非法的时间格式");
            }

            byte hours = (byte)h, minutes = (byte)m, seconds = (byte)s;
            var duration = new System.TimeSpan(hours, minutes, seconds);
            // For example, 0 h 0 m 9 s gives 9 seconds and fails, while 0 h 1 m 0 s gives 60 and
            // passes.
            if (duration.TotalSeconds < cMinCheckingDuration)
            {
                return new ValidationResult(false, $"检查周期不能短于{cMinCheckingDuration}秒");
            }


            return ValidationResult.ValidResult;
        }
    }
}
