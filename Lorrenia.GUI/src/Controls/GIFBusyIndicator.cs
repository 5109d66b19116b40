using System.Windows;
using System.Windows.Controls;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Lorrenia.GUI.Controls
{
    /// <summary>
    /// 忙碌指示器：忙碌时内容不可用，其上覆盖忙碌图片与忙碌文本
    /// </summary>
    public class GIFBusyIndicator : ContentControl
    {
        static GIFBusyIndicator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GIFBusyIndicator), new FrameworkPropertyMetadata(typeof(GIFBusyIndicator)));
        }

        /// <summary>是否忙碌依赖属性</summary>
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register(nameof(IsBusy), typeof(bool), typeof(GIFBusyIndicator), new PropertyMetadata(false));

        /// <summary>忙碌文本依赖属性</summary>
        public static readonly DependencyProperty BusyTextProperty =
            DependencyProperty.Register(nameof(BusyText), typeof(string), typeof(GIFBusyIndicator), new PropertyMetadata(null));

        /// <summary>获取或设置是否忙碌</summary>
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        /// <summary>获取或设置忙碌文本</summary>
        public string BusyText
        {
            get { return (string)GetValue(BusyTextProperty); }
            set { SetValue(BusyTextProperty, value); }
        }
    }
}
