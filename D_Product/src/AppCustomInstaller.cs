using System;
using Lorrenia.BizComponents;
using Lorrenia.Helpers;
using System.ComponentModel;
using System.Collections;
using System.Security.Permissions;

namespace D_Product
{
    /// <summary>应用安装器</summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Lorrenia.BizComponents.ProjectInstaller
    {
        /// <summary>必需的设计器变量</summary>
        private IContainer components;

        /// <summary>构造函数</summary>
        public ProjectInstaller()
        {
            // The designer-generated body is empty, so nothing is created and components stays
            // null.
            InitializeComponent();
        }

        /// <summary>子类重写并赋值截止日期</summary>
        protected override DateTime Deadline => App.cDeadline;

        /// <summary>安装前事件处理函数。</summary>
        /// <param name="savedState">事件参数</param>
        [SecurityPermission(SecurityAction.Demand)]
        protected override void OnBeforeInstall(IDictionary savedState)
        {
            // Assembly attributes are initialised before the base installer runs, because
            // installer hooks run outside the normal app startup.
            HAssembly.InitAttributes();
            base.OnBeforeInstall(savedState);
        }

        /// <summary>回滚时发生。</summary>
        /// <param name="savedState">安装期间保存的状态</param>
        [SecurityPermission(SecurityAction.Demand)]
        public override void Rollback(IDictionary savedState)
        {
            // The same initialisation is repeated here, since a rollback can run without
            // OnBeforeInstall having run first in this instance.
            HAssembly.InitAttributes();
            base.Rollback(savedState);
        }

        /// <summary>卸载前发生。</summary>
        /// <param name="savedState">事件参数</param>
        [SecurityPermission(SecurityAction.Demand)]
        protected override void OnBeforeUninstall(IDictionary savedState)
        {
            // Uninstall runs in a separate installer instance, so the attributes are initialised
            // again here.
            HAssembly.InitAttributes();
            base.OnBeforeUninstall(savedState);
        }

        /// <summary>清理所有正在使用的资源。</summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it is non-null and the call comes from Dispose
            // rather than a finaliser.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>设计器支持所需的方法</summary>
        private void InitializeComponent()
        {
        }
    }
}

namespace D_Product.Properties
{
    /// <summary>提供对本地化字符串、图像等的强类型资源访问。</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>返回此类使用的缓存的 ResourceManager 实例。</summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The ResourceManager is created lazily on first access and then cached for every
                // later lookup.
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("D_Product.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>使用此强类型资源类，为所有资源查找
        ///   重写当前线程的 CurrentUICulture 属性。</summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
    }
}
