/*
 * Builds the About window: once the XAML loads, it fills a read-only wrapped text box with fixed
 * introduction text, runs the base window's storyboard, sets the about background and labels the
 * running program's version.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace MyGenerator
{
	/// <summary>
	/// About.xaml 的交互逻辑
	/// </summary>
	public partial class About : CommonClass.BaseWindow
	{
		public About ()
		{
			InitializeComponent ();
			InitTxtAbot ();
			WindowStoryboard ();
			SetBackground ( "/img/aboutBg.png" );

			var ass = Assembly.GetEntryAssembly();
			// The version is read from the entry assembly rather than this class's own, so it
			// shows the running executable's version.
			this.lblVension.Content = string.Format ( "Version: {0}" , ass.GetName().Version );
		}

		/// <summary>
		/// 初始化关于我们的文本信息
		/// </summary>
		private void InitTxtAbot ()
		{
			this.txtAbout.AcceptsReturn = true;
			this.txtAbout.TextWrapping = TextWrapping.Wrap;
			this.txtAbout.IsReadOnly = true;
			const string strAbout = @"        我的代码生成器(My Generator)是一款优秀的C#代码自动生成软件，免费提供给程序员使用。希望可以通过这种编程模式，简化程序与数据库的交互，解放大家的双手，让更多的脑细胞消耗在业务逻辑的处理上。
        一直以来想自己做个软件，这样转行了也有个东西留下来。这次终于狠下心，找了一个容易且又实用的方向，做成了这个代码生成器。希望大家能提出宝贵意见，共同进步。
        同时祝所有的程序员同学都能有个好老板，有个好钱途，有个好家庭：）";
			this.txtAbout.Text = strAbout;
		}


	}
}
