/*
 * The main window accepts dropped files and folders and starts a worker thread that runs
 * main_class over them. It shows that run's messages and progress on screen. The static flags
 * stop_flag and end_flag are shared with main_class. While end_flag is false a run is active and
 * new drops are refused; setting stop_flag to false asks the run to stop. The regex text box is
 * filled from the appSettings key 正規表現 when the window loads and written back when it closes.
 * textbox_add and prog touch controls, so main_class reaches them through Dispatcher.Invoke.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace WpfApp5
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        // デリゲートの定義
        private delegate void del_mes(string mes_del, int select);

        /// <summary>
        /// Static, so every MainWindow shares it. True means no run is active; main_sub sets it
        /// false while working, so Grid_Drop refuses a second drop.
        /// </summary>
        private static bool _end_flag = true;

        public bool end_flag
        {
            get { return _end_flag; }
            set { _end_flag = value; }
        }

        /// <summary>
        /// Static and shared with main_class: main_sub sets it true at start, and every loop there
        /// stops once it reads false, which Button_stop sets.
        /// </summary>
        private static bool _stop_flag = false;

        public bool stop_flag
        {
            get { return _stop_flag; }
            set { _stop_flag = value; }
        }

        // メインスレッド間とのやりとりの為
        public void textbox_add(string mes_val, int mes_sel)
        {
            // Every message also goes to the console. mes_sel 1 clears the box, 2 appends a line
            // and scrolls to it, and any other value only reaches the console. The TextBox must be
            // touched on the UI thread, so other threads call this through Dispatcher.Invoke.
            System.Console.WriteLine(mes_val);

            if (mes_sel == 1)
            {
                textbox_main_mes.Text = "";
            }


            if (mes_sel == 2)
            {
                textbox_main_mes.AppendText(mes_val + System.Environment.NewLine);

                textbox_main_mes.ScrollToEnd();

            }
        }

        // スレッド開始
        private void start_thread()
        {
            // A new main_class for each run, so its totals and file list start empty; this runs on
            // the worker thread and returns when main_sub finishes.
            main_class main_obje = new main_class(this);

            main_obje.main_sub();
        }



        // フォームがロードされた時
        private void MainWindow_Loaded(object sender, EventArgs e)
        {
            read_config_file();
        }


        private void save_config_file()
        {
            // The relative path resolves against the current working directory, while
            // OpenExeConfiguration below opens the config of the running exe.
            if (System.IO.File.Exists("./" + "複数動画と音声の再生時間を取得するソフト" + ".exe.Config"))
            {
                try
                {
                    System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);

                    // If the appSettings key is absent the indexer gives null and this assignment
                    // throws, which the catch reports in the message box.
                    config.AppSettings.Settings["正規表現"].Value = text_seiki.Text;

                    config.Save(System.Configuration.ConfigurationSaveMode.Modified);

                    // Refreshing appSettings makes later ConfigurationManager.AppSettings reads in
                    // this process see the saved value instead of the cached one.
                    System.Configuration.ConfigurationManager.RefreshSection("appSettings");
                }
                catch (Exception e)
                {
                    textbox_add("config書き込みでエラー：" + e.Message, 2);
                }
            }
            else
            {
                textbox_add("exe.Configが無いです。", 2);
            }
        }



        // 設定ファイルを読み込む前に
        private void read_config_file()
        {

            if (System.IO.File.Exists("./" + "複数動画と音声の再生時間を取得するソフト" + ".exe.Config"))
            {
                try
                {
                    System.Collections.Specialized.NameValueCollection config_text = System.Configuration.ConfigurationManager.AppSettings;

                    string[] key_pass = null;

                    // GetValues returns null for a missing key, so the index below throws, the
                    // error is shown, and the text box keeps its XAML value.
                    key_pass = config_text.GetValues(@"正規表現");

                    text_seiki.Text = key_pass[0];

                }
                catch (Exception e)
                {
                    textbox_add("config書き込みでエラー：" + e.Message, 2);

                }
            }
            else
            {
                textbox_add("exe.Configが無いです。", 2);
            }

        }


        private void Grid_PreviewDragOver(object sender, DragEventArgs e)
        {

            // Offering Copy only for file drops makes the cursor show whether Grid_Drop will
            // receive a file list; Handled keeps other controls from changing the effect.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true) == true)
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }


        /// <summary>
        /// Static and shared with main_class, which reads this array of dropped paths from its
        /// worker thread.
        /// </summary>
        private static string[] _strFileName;

        public string[] strFileName
        {
            get { return _strFileName; }
            set { _strFileName = value; }
        }


        private void Grid_Drop(object sender, DragEventArgs e)
        {
            strFileName = (string[])e.Data.GetData(DataFormats.FileDrop, false);

            // Only the first path is tested here; main_sub later ignores any path that is neither
            // an existing file nor an existing folder.
            if (string.IsNullOrEmpty(strFileName[0])) { return; }

            // end_flag false means a run is active; a second thread would share the same static
            // flags and file list.
            if (end_flag == false)
            {
                textbox_add("スレッドが既に開始してるので開始できません。終了してから開始してください。", 2);
                return;
            }

            // The work runs off the UI thread so the window stays responsive while ffprobe runs; a
            // new Thread is a foreground thread by default.
            System.Threading.Thread thread_sub = new System.Threading.Thread(start_thread);
            thread_sub.Start();

        }


        private string config_text_read(string keyword)
        {
            string result_config_keyword = "";

            try
            {
                System.Collections.Specialized.NameValueCollection config_text = System.Configuration.ConfigurationManager.AppSettings;

                string[] key_pass = null;

                // Reads the regex key whatever keyword is passed, puts it into text_seiki and
                // returns the empty string; a missing key throws at the index and is logged to the
                // console only.
                key_pass = config_text.GetValues(@"正規表現");

                text_seiki.Text = key_pass[0];

            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message + e.StackTrace);

            }

            return result_config_keyword;
        }



        public void prog(int value, int select_c)
        {

            try
            {

                // select_c picks the property: 1 sets Minimum, 2 Maximum, 3 Value. It must run on
                // the UI thread, so main_loop calls it through the Dispatcher.
                if (select_c == 1)
                {
                    prog_main.Minimum = value;
                }

                if (select_c == 2)
                {
                    prog_main.Maximum = value;
                }


                if (select_c == 3)
                {
                    // Values above Maximum are ignored: with Maximum 10, a value of 11 leaves the
                    // bar where it was.
                    if (prog_main.Maximum >= value)
                    {
                        prog_main.Value = value;

                    }
                }


            }
            catch (Exception e)
            {
                textbox_add(e.Message + e.StackTrace, 2);

            }

        }

        public MainWindow()
        {
            InitializeComponent();
            // Loading the regex on Loaded and saving it on Closed ties the config round trip to
            // the window's lifetime.
            Loaded += MainWindow_Loaded;

            Closed += MainWindow_Closed;

        }


        private void MainWindow_Closed(object sender, EventArgs e)
        {
            save_config_file();
        }



        // バージョン
        private void Button_ver(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("複数動画と音声の再生時間を取得するソフト ver1.0.0");
        }


        private void textbox_main_mes_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void text_seiki_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        // 停止　バックグラウンドのループ処理を終了するようにする
        private void Button_stop(object sender, RoutedEventArgs e)
        {
            // The loops in main_class test stop_flag only between paths and files, so the file
            // being probed still finishes. Setting end_flag to true lets a new drop start right
            // away.
            stop_flag = false;
            end_flag = true;
        }


        // テキストボックスをクリアする
        private void Button_clear(object sender, RoutedEventArgs e)
        {
            // Only the message box is cleared; the progress bar and label_status keep their last
            // values.
            textbox_main_mes.Clear();

        }


    }
}
