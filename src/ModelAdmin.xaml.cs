/*
 * Editor for template files: each .vm file in the VM folder under the current directory opens as a
 * tab named after the file, holding a text editor. A trailing '*' on a header marks text not yet
 * written to disk; save, delete and rename strip it to rebuild the path VM\name.vm. The Ctrl
 * shortcuts in KeyUp and the context menu call the same handlers, and Reset drops every tab and
 * reloads the tabs from disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit;
using MyGenerator.CommonClass;
using MyGenerator.Dialog;

namespace MyGenerator
{
    public partial class ModelAdmin
    {
        /// <summary>
        /// The tabs are disabled while a shortcut runs and re-enabled afterwards. Only keys pressed
        /// with Control act. The handlers ignore their arguments, so placeholder sender and event
        /// args are passed.
        /// </summary>
        private void ModelAdmin_KeyUp(object sender, KeyEventArgs keyEventArgs)
        {
            TabModels.IsEnabled = false;
            var modifiers = keyEventArgs.KeyboardDevice.Modifiers;
            if ((modifiers & ModifierKeys.Control) != 0)
                switch (keyEventArgs.Key)
                {
                    case Key.N:
                        TabItemNewModel(new object(), new RoutedEventArgs());
                        break;
                    case Key.S:
                        TabItemSave(new object(), new RoutedEventArgs());
                        break;
                    case Key.L:
                        TabItemDelete(new object(), new RoutedEventArgs());
                        break;
                    case Key.R:
                        TabItemRename(new object(), new RoutedEventArgs());
                        break;
                    case Key.Q:
                        TabItemClear(new object(), new RoutedEventArgs());
                        break;
                    case Key.W:
                        TabItemReset(new object(), new RoutedEventArgs());
                        break;
                }
            TabModels.IsEnabled = true;
        }

        #region tabItemEvent

        /// <summary>
        /// GetParms returns the name in Params[0], and an empty value means nothing was entered. A
        /// name that matches an existing .vm file is rejected. No file is written until Save, which
        /// is why the header gets a '*'.
        /// </summary>
        private void TabItemNewModel(object sender, RoutedEventArgs e)
        {
            var inputFileName = new GetParms(GetParms.ParamTypes.NewFile);
            inputFileName.ShowDialog();
            var fileName = inputFileName.Params[0];
            if (!string.IsNullOrEmpty(fileName))
            {
                if (File.Exists(string.Format("{0}\\VM\\{1}.vm", Directory.GetCurrentDirectory(), fileName)))
                {
                    ShowErrorWindow("已经存在相同文件。");
                    return;
                }
                var tabItem = new TabItem
                {
                    Header = string.Format("{0}*", fileName),
                    Content = Program.GetTextEditor(".cs", "")
                };
                TabModels.Items.Add(tabItem);
                // The new tab becomes the selected one and takes focus.
                TabModels.SelectedIndex = TabModels.Items.Count - 1;
                ((TabItem)TabModels.Items[TabModels.Items.Count - 1]).Focus();
            }
        }

        /// <summary>
        /// Requires the VM folder and a selected tab. A header of "Entity*" gives VM\Entity.vm; the
        /// text is written there, the '*' is removed, and the shared message dialog reports
        /// success.
        /// </summary>
        private void TabItemSave(object sender, RoutedEventArgs e)
        {
            if (Directory.Exists(Directory.GetCurrentDirectory() + @"\VM") && TabModels.SelectedItem != null)
            {
                var fileName = ((TabItem)TabModels.SelectedItem).Header.ToString().TrimEnd(new[] { '*' });
                var content = ((TextEditor)((TabItem)TabModels.SelectedItem).Content).Text;
                IOUtility.WriteFile(string.Format(@"{0}\VM\{1}.vm", Directory.GetCurrentDirectory(), fileName), content);
                ((TabItem)TabModels.SelectedItem).Header = ((TabItem)TabModels.SelectedItem).Header.ToString().TrimEnd(new[] { '*' });
                ShowErrorWindow("成功保存！");
            }
        }

        /// <summary>
        /// Only after confirmation is the file deleted and the tab removed. The first remaining
        /// tab, if any, then becomes selected.
        /// </summary>
        private void TabItemDelete(object sender, RoutedEventArgs e)
        {
            if (Directory.Exists(Directory.GetCurrentDirectory() + @"\VM") && TabModels.SelectedItem != null)
            {
                var confirm = new Confirm("确定要删除么？删除后将无法恢复");
                confirm.ShowDialog();
                if (confirm.IsOK)
                {
                    var fileName = ((TabItem)TabModels.SelectedItem).Header.ToString().TrimEnd(new[] { '*' });
                    IOUtility.DeleteFile(string.Format(@"{0}\VM\{1}.vm", Directory.GetCurrentDirectory(), fileName));
                    TabModels.Items.RemoveAt(TabModels.SelectedIndex);
                    if (TabModels.Items.Count > 0)
                    {
                        TabModels.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// A name already used by a file is rejected. Renaming a tab "Dal" whose file exists moves
        /// VM\Dal.vm to VM\Repo.vm and shows "Repo". Renaming an unsaved "Dal*" touches no file and
        /// shows "Repo*".
        /// </summary>
        private void TabItemRename(object sender, RoutedEventArgs e)
        {
            if (Directory.Exists(Directory.GetCurrentDirectory() + @"\VM") && TabModels.SelectedItem != null)
            {
                var inputFileName = new GetParms(GetParms.ParamTypes.NewName);
                inputFileName.ShowDialog();
                var newFileName = inputFileName.Params[0];
                if (!string.IsNullOrEmpty(newFileName))
                {
                    if (File.Exists(string.Format("{0}\\VM\\{1}.vm", Directory.GetCurrentDirectory(), newFileName)))
                    {
                        ShowErrorWindow("已经存在相同文件。");
                        return;
                    }
                    var fileName = ((TabItem)TabModels.SelectedItem).Header.ToString().TrimEnd(new[] { '*' });
                    //新建而未保存的模板还没有文件，只改名称
                    var filePath = string.Format(@"{0}\VM\{1}.vm", Directory.GetCurrentDirectory(), fileName);
                    var isSaved = File.Exists(filePath);
                    if (isSaved)
                        File.Move(filePath, string.Format(@"{0}\VM\{1}.vm", Directory.GetCurrentDirectory(), newFileName));
                    ((TabItem)TabModels.SelectedItem).Header = isSaved ? newFileName : string.Format("{0}*", newFileName);
                }
            }

        }

        /// <summary>
        /// Empties only the editor text; the header and file stay as they are until Save.
        /// </summary>
        private void TabItemClear(object sender, RoutedEventArgs e)
        {
            var tabItem = TabModels.SelectedItem as TabItem;
            if (tabItem != null)
            {
                var textEditor = tabItem.Content as TextEditor;
                if (textEditor != null) textEditor.Text = "";
            }
        }

        /// <summary>
        /// All tabs, including unsaved ones, are dropped and rebuilt from the files on disk.
        /// </summary>
        private void TabItemReset(object sender, RoutedEventArgs e)
        {
            TabModels.Items.Clear();
            InitTabs();
        }
        #endregion

        /// <summary>
        /// Tabs are built after InitializeComponent because TabModels must exist by then.
        /// </summary>
        public ModelAdmin()
        {
            InitializeComponent();
            WindowStoryboard();
            SetBackground("/img/helpBg.png");
            InitTabs();
        }

        #region InitTabs

        /// <summary>
        /// Without the VM folder or any .vm file, no tabs and no context menu are created.
        /// Shortcuts still reach the handlers through KeyUp.
        /// </summary>
        private void InitTabs()
        {
            if (Directory.Exists(Directory.GetCurrentDirectory() + @"\VM"))
            {
                var vmArray = Directory.GetFiles(Directory.GetCurrentDirectory() + @"\VM", "*.vm");
                // Headers are file names without the .vm extension, the same names the handlers
                // rebuild paths from.
                var vmList = vmArray.Select(Path.GetFileNameWithoutExtension).ToList();
                if (vmList.Count > 0)
                {
                    InitContextMenu();
                    InitTabItems(vmList);
                }
            }
        }

        /// <summary>
        /// Each file is read whole into its own editor. The header has no '*' because the text
        /// matches the disk.
        /// </summary>
        private void InitTabItems(IEnumerable<string> list)
        {
            foreach (var item in list)
            {
                var content = IOUtility.ReadFile(Directory.GetCurrentDirectory() + string.Format(@"\VM\{0}.vm", item));
                var tabItem = new TabItem
                {
                    Header = item,
                    Content = Program.GetTextEditor(".cs", content)
                };
                TabModels.Items.Add(tabItem);
            }
        }

        /// <summary>
        /// The leading underscore marks the next letter as the menu's access key. The Ctrl text is
        /// only a label; the shortcuts themselves are handled in KeyUp. Each call replaces the
        /// previous menu.
        /// </summary>
        private void InitContextMenu()
        {
            var contextMenu = new ContextMenu();
            var itemNew = new MenuItem { Header = "_新建     Ctrl+N" };
            itemNew.Click += TabItemNewModel;
            contextMenu.Items.Add(itemNew);
            var itemSave = new MenuItem { Header = "_保存     Ctrl+S" };
            itemSave.Click += TabItemSave;
            contextMenu.Items.Add(itemSave);
            var itemDel = new MenuItem { Header = "_删除     Ctrl+L" };
            itemDel.Click += TabItemDelete;
            contextMenu.Items.Add(itemDel);
            var itemRename = new MenuItem { Header = "_重命名  Ctrl+R" };
            itemRename.Click += TabItemRename;
            contextMenu.Items.Add(itemRename);
            var itemClear = new MenuItem { Header = "_清空     Ctrl+Q" };
            itemClear.Click += TabItemClear;
            contextMenu.Items.Add(itemClear);
            var itemReset = new MenuItem { Header = "_重置     Ctrl+W" };
            itemReset.Click += TabItemReset;
            contextMenu.Items.Add(itemReset);
            TabModels.ContextMenu = contextMenu;
        }
        #endregion
    }
}
