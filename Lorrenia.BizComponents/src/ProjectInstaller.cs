using System;
using System.Collections;
using System.Configuration.Install;

namespace Lorrenia.BizComponents
{
    /// <summary>
    /// 应用安装器基类：过了截止日期不能安装；回滚、卸载时去掉随用户登录启动的项
    /// </summary>
    public abstract class ProjectInstaller : Installer
    {
        /// <summary>子类重写并赋值截止日期</summary>
        protected abstract DateTime Deadline { get; }

        /// <summary>安装前：过了截止日期就拒绝安装</summary>
        protected override void OnBeforeInstall(IDictionary savedState)
        {
            if (DateTime.Today > Deadline)
                throw new InstallException($"本程序已于{Deadline:yyyy-MM-dd}到期，不能安装！");

            base.OnBeforeInstall(savedState);
        }

        /// <summary>回滚：去掉随用户登录启动的项</summary>
        public override void Rollback(IDictionary savedState)
        {
            HApp.SetStartupWithOS(false);
            base.Rollback(savedState);
        }

        /// <summary>卸载前：去掉随用户登录启动的项</summary>
        protected override void OnBeforeUninstall(IDictionary savedState)
        {
            HApp.SetStartupWithOS(false);
            base.OnBeforeUninstall(savedState);
        }
    }
}
