// 替身：代替 FSLib.App.SimpleUpdater（NuGet 此处不提供）。更新服务在此无法连接，
// 所以检查更新时不找到任何更新，也不触发 Error 事件。
using System;

namespace FSLib.App.SimpleUpdater
{
    public class Updater
    {
        private static readonly Updater instance = new Updater();

        public static Updater Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 替身从不更新失败，所以不保存也不触发处理程序
        /// </summary>
        public event EventHandler Error
        {
            add { }
            remove { }
        }

        /// <summary>
        /// 检查更新：替身没有更新服务，什么也不做
        /// </summary>
        public static void CheckUpdateSimple()
        {
        }
    }
}
