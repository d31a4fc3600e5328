using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace Quanedex.Tools.DbBackup {
}
