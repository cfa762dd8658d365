/*
 * Startup handler for the WPF application; Application_Startup visits each command-line argument
 * from e.Args in order.
 */
using System.Windows;

namespace WpfApp5
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        //起動時の処理
        //起動時の引数をargsに入れる
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            foreach(string arg in e.Args)
            {
                //argには記述した引数が1つずつ入る
            }
        }
    }
}
