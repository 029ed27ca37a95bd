/*
 * Builds the Help window: after the XAML loads, each of four tabs gets its own new read-only,
 * wrapped, scrollable text box, filled with fixed text chosen by a short key. InitializeComponent
 * has to run first, since it sets the tab fields that InitTabItem assigns into. The texts cover an
 * introduction to the layered code pattern, setup steps for the database and project layers, a
 * feature and change list, and an author profile with contact details.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MyGenerator
{
	/// <summary>
	/// Help.xaml 的交互逻辑
	/// </summary>
	public partial class Help : CommonClass.BaseWindow
	{
		public Help ()
		{
			this.InitializeComponent ();
			InitTabs ();
			WindowStoryboard ();
			// Passes the help background image path to the base window helper, as the About window
			// does with its own image.
			SetBackground ( "/img/helpBg.png" );
		}

		private void InitTabs ()
		{
			// Keys must match the case labels exactly; His is the key for the tabHistory field.
			InitTabItem ( "Info" );
			InitTabItem ( "Func" );
			InitTabItem ( "His" );
			InitTabItem ( "Me" );
		}

		private void InitTabItem ( string itemName )
		{
			// A new TextBox is made for each call because a WPF element can have only one logical
			// parent, so one box cannot serve as the content of several tabs.
			var tb = new TextBox {
				TextWrapping = TextWrapping.Wrap ,
				AcceptsReturn = true ,
				VerticalScrollBarVisibility = ScrollBarVisibility.Visible ,
				IsReadOnly = true
			};

			// There is no default case, so an unknown key leaves every tab unchanged and the new
			// box is discarded.
			switch ( itemName )
			{
				case "Info":
					// Introduction text: the motivation, the goals, and why the layered pattern
					// cuts repeated database code.
					tb.Text = "写在前面：\r\n        为了不再重复的造轮子了，个人在若干项目的开发过程中，研究出一套简单高效的架构模式，希望大家可以花费一点点时间尝试一下，也许会让你的Coding简单很多。\r\n        整个过程没什么难于实现的地方，偷懒是我想到这个模型的最原始动力。至少这个模式，我只能说，我用起来感觉很方便。\r\n        模式其实是基于简单三层，思想相当简单，菜鸟也是一看就会，如果有人想在其中加入一些设计模式的思想，比如改成工厂三层，我觉得也是比较容易实现的。\r\n        注：示例模板中的三个模板（MyBLL MyDAL MyModel）是基于广为流传的DBHelper.cs写出来的，DBHelper已包含在Files文件夹中，仅供参考。\r\n\r\n框架目标：\r\n        a:让中小型的C#项目开发提速30%\r\n        b:让代码量减少到原来的60%\r\n        c:让项目结构更加清晰\r\n        d:让你更加专注于业务\r\n\r\n为什么能做到这一点：\r\n        a:数据库交互只用写一次，即使你不断的增加、修改方法，DAL层的代码都不需要修改；\r\n        b:对于存储过程，不再需要繁琐的设置SQL参数；\r\n        c:每个数据表只对应一个存储过程，结构清晰，易于维护；\r\n        d:BLL支持事务过程，支持选择数据库操作时的智能提示；\r\n        e:页面层的CS代码简单，便于维护和调试；\r\n";
					// Assigning the box as Content places it inside the tab declared in XAML.
					tabInfo.Content = tb;
					break;
				case "Func":
					// Setup steps: creating the database and its procedures, then the duties of
					// the Model, Web, BLL, DAL and Utility layers and the support files each layer
					// needs.
					tb.Text = "数据库篇：\r\n        1 为项目设计好数据库（DataBase），建好表（Table）\r\n        2 为数据库（DataBase）中每个需要维护的表（Table）创建存储过程 （可通过代码生成器自动生成）\r\n        注：注意外键，约束\r\n\r\n项目篇：\r\n        1 Model层\r\n            1.1 为每个数据表建立实体类和数据操作方法的枚举，从而实现操作方法的智能提示（可通过代码生成器自动生成）\r\n        2 Web层\r\n            2.1 构造需要操作的实体，并赋值，最后获取返回值（可通过代码生成器自动生成）\r\n        3 BLL层\r\n            3.1 创建调用DAL层函数的类，执行相关业务逻辑并获取返回值（可通过代码生成器自动生成）\r\n        4 DAL层\r\n            4.1 请自己设置 [数据库连接字符串]\r\n            4.2 执行具体的数据库操作（已附带：MailDal.cs）\r\n        5 Utility层\r\n            5.1 方法返回类型控制\r\n        注：注意项目和类（Class）的引用\r\n\r\n其它需要的项目文件：\r\n        1 SqlParasMap.xml 请放在WebUI层下，用于SQL和.Net中数据类型的映射\r\n        2 MainDal.cs 请放在数据库访问(DAL)层下\r\n        3 SetSqlParameters.cs 请放在功能类(Utility)层下，用于设置存储过程的参数\r\n        4 MainUtility.cs 请放在功能类(Utility)层下\r\n        5 AppEnum.cs 请放在实体类(Model)层下\r\n        6 （可选）DBHelper.cs 请放在数据库访问(DAL)层下\r\n        7 （可选）LogManage.cs 请放在数据库访问(DAL)层下\r\n        注：同时请把生成的实体类文件需要放在实体类(Model)层中，Bll文件放在业务逻辑(BLL)层中。四个文件在软件根目录 Files 文件夹中，请注意项目间的引用关系\r\n";
					tabFunc.Content = tb;
					break;
				case "His":
					// Feature list, supported runtime and the per-release change log, ending with
					// a download address.
					tb.Text = "基本功能：\r\n        1. 根据需要自动生成实体类、存储过程、WEB层前后端、BLL层的几个基本业务操作的代码。\r\n        2. 支持批量导出代码并生成相应的文件类型，方便直接加入项目。\r\n        3. 支持根据数据库，直接导出VS2010项目，支持基本的增删改查 (请先重新编译项目和生成存储过程)。\r\n        4. 支持一键在数据库服务器端生成存储过程\r\n        5. 支持生成一份比较美观的HTML格式的数据库文档\r\n        6. 支持模板自定义和模板管理，支持超过20种自定义参数，使用NVelocity规则。\r\n        7. BLL层直接支持T-SQL事务，使用方便。\r\n        8. 界面美观，标准的绿色软件，体积小，便于携带，有不错的用户体验。\r\n\r\n运行环境：\r\n        1. Win XP/2003/2008/Vista/Win7\r\n        2. .Net Framework 4.0 Client Profile\r\n\r\n更新历史：\r\n        最后更新日期： 2012/02/12  \r\n        特别感谢 测试员甲，测试员乙，测试员丙，测试员丁，测试员戊，测试员己 等朋友的协助测试和更新建议！\r\n        V 3.9.0.0\r\n        增加：支持一键在SQL Server中生成存储过程\r\n        增加：对不支持数据类型的错误提示，防止程序崩溃\r\n        增加：创建存储过程时的唯一性判断\r\n        增加：数据库列表和数据类型映射的管理\r\n        增加：文件DBHelper.cs，LogManage.cs和三个相关模板文件\r\n        增加：导出文件可以选择输入前后缀名和扩展名\r\n        修改：对于多表，只导出一个SQL SP的Script文件\r\n        修改：Insert返回long而不是int\r\n        修改：一个存储过程可能会生成乱码的问题\r\n        修改：一些用于增强用户体验的布局调整\r\n        修改：NVarchar双倍长度问题\r\n        修改：项目文件位置调整，MainDal.cs代码优化\r\n        修改：其它几个已知Bug\r\n        V 3.8.0.0\r\n        增加：支持根据数据库直接导出HTML文档\r\n        增加：基本方法SelectAll\r\n        修改：生成的存储过程不再独立到单个文件，现在只使用一个文件，方便数据库操作\r\n        修改：Guid为主键时，生成的解决方案有些方法无法正常实现\r\n        修改：点击返回按钮后无法正常生成解决方案\r\n        修改：其它几个已知Bug\r\n        V 3.7.0.0\r\n        增加：数据读取支持分页控制\r\n        增加：服务器列表管理按钮\r\n        增加：统一出错信息的提示窗口，信息提示更加友好\r\n        修改：代码重构，优化\r\n        修改：已知Bug修复\r\n        修改：直接可以重新编译解决方案，不需要手动把项目加入编译列表\r\n        V3.6.0.0\r\n        增加：管理自定义模板，模板编辑支持智能提示和快捷键操作\r\n        修改：更新部分窗口美化，增加出错提示和版本提示\r\n        修改：几个特殊数据类型会导致存储过程无法执行\r\n        修改：点击重置会重新加载数据表列表和字段列表\r\n        修改：代码重构，提高代码执行效率\r\n        修改：修复已知特殊字符会使得解决方案产生错误，从而不能顺利编译的问题\r\n        修改：已知的其它几个代码生成的问题(DateTime类型转换，GUID作为主键，NText类型使用like等)\r\n        修改：部分代码生成的修改，生成的代码更加健壮\r\n        V3.5.0.0\r\n        增加：自定义参数类型\r\n        增加：提示新版本和自动更新\r\n        修改：修复数据库名或者表名有特殊字符时生成的解决方案会编译不通过\r\n        修改：修复(MAX)数据类型默认长度的问题\r\n        V3.4.0.0\r\n        增加：直接根据数据库生成解决方案\r\n        增加：标签页支持双击关闭\r\n        修改：界面布局调整，增强用户体验\r\n        修改：大幅增强自定义代码功能，可以自定义模板生成复杂代码块\r\n        修改：修复一个数据类型的映射问题\r\n        修改：修复一个已知页面控件显示的错误\r\n        V3.3.0.0\r\n        增加：生成代码支持导出为相关文件\r\n        修改：界面美化，增强用户体验\r\n        修改：代码格式化，自动着色和折叠\r\n        修改：修复一个会导致自动退出的Bug\r\n        修改：部分优化自动生成的代码\r\n        V3.2.0.0\r\n        修改：BLL层代码根据Table自动生成，更加符合面向对象的原则\r\n        修改：WEB前端方法调用更加简单\r\n        修改：修复已知的几个代码生成错误的问题\r\n        修改：Web后台代码调整，更加通用\r\n        V3.1.0.0\r\n        增加：代码生成时对非主键自增字段的处理逻辑\r\n        增加：增加对中文字段和中文数据库名的支持\r\n        修改：存储过程中用中括号括起字段名，避免冲突\r\n        修改：存储过程中增加唯一性确定过程，后端代码在插入和更新的过程中加入唯一性判断的事务\r\n        修改：说明性文字部分修改和修正\r\n        V3.0.0.0\r\n        增加：界面布局调整，更加符合用户体验\r\n        增加：界面切换效果\r\n        修改：取消BLL和DAL层的代码自动生成，改为通用类，无需根据数据表生成\r\n        修改：大幅修改代码生成，支持使用多数据库操作的T-SQL事务，整个数据库访问流程更加灵活，支持数据库操作的智能提示\r\n        修改：修复已知的几个代码生成错误的问题\r\n        V2.1.0.0\r\n        增加：全面支持SQL Server 2008 R2\r\n        修改：修复两个已知会造成程序退出的Bug\r\n        V2.0.0.0 \r\n        增加：BLL，DAL，WEB层的自动代码生成\r\n        增加：“关于”和“帮助”页面\r\n        修改：软件正式更名为 我的代码生成器（My Generator）\r\n        修改：布局调整\r\n        V1.8.0.0\r\n        优化：一些用户体验的调整，切换功能自动生成对应代码，字段列表选择更加符合用户体验\r\n        修改：修复一个生成的代码中，如果有DateTime类型，那么默认空值存入数据库可能会溢出的错误\r\n        修改：增加某些字段类型的精度显示\r\n        修改：登录窗口的服务器和数据库名支持手动输入\r\n        修改：布局调整，增加反选按钮\r\n        V1.7.0.0 \r\n        增加：DB Server的别名功能，可以为同一个DB Server 设置不同的登录账户；\r\n        优化：改进默认本地网站，兼容SQL2005/SQL2008；\r\n        修改：布局调整，可以最小化窗口；\r\n        V1.6.0.0 \r\n        增加：增加多个可自动生成项；\r\n        修改：所有可设置部分整合到一个Config.xml中；\r\n        修改：布局调整；\r\n        V1.5.0.0 \r\n        增加：支持自己导入数据库列表；\r\n        优化：优化了代码，现在远程连接速度大幅度提高；\r\n        修改：更新了SQL代码生成规则；\r\n        修改：完善了C#实体类和存储过程的生成方案；\r\n        修改：布局调整；\r\n        V1.4.0.0 \r\n        增加：可以自动生成每个Table的基本SQL查询语句。\r\n        V1.3.0.0 \r\n        优化：代码优化，调整界面和模板内容；\r\n        修改：软件语言中文化；\r\n        V1.2.0.0\r\n        增加：增加了两个模板；\r\n        优化：代码优化，修复一些Bug；\r\n        V1.1.0.0 \r\n        优化：代码优化，加快远程连接的速度；\r\n        修改：修复一些Bug，调整界面；\r\n        V1.0.0.0 \r\n        增加：提供最基本的实体类生成；\r\n\r\n最新版本获取地址：\r\n        http://downloads.example/mygenerator/latest.html\r\n";
					tabHistory.Content = tb;
					break;
				case "Me":
					// Author profile with contact details.
					tb.Text = "\r\n性别：男，近30，普普通通程序员一个\r\n从业年限：投身于IT编程已经快六年了。\r\n爱好：多\r\n\r\nEmail: author#mail.example\r\nQQ: 10000000\r\n\r\n";
					tabMe.Content = tb;
					break;
			}
		}
	}
}
