/*
 * Runs on a worker thread to total the playback time of dropped media files. main_sub expands the
 * dropped paths into files_Arraylists, using folder_get to recurse through folders. main_loop then
 * walks that list and updates the progress bar. For each path, command checks it against the
 * window's regex and adds the ffprobe duration to time_double_g and video_count. All UI reads and
 * writes go through the window's Dispatcher, and the run ends by reporting the count, total and
 * mean in hours and minutes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace WpfApp5
{
    public class main_class
    {
        /// <summary>
        /// The window supplies the dropped paths, the regex text and the flags, and receives every
        /// message.
        /// </summary>
        private MainWindow _main_window = null;

        // デリゲートの定義
        private delegate void del_mes(string mes_del, int select);

        /// <summary>
        /// Sum of whole seconds over counted files; divided by video_count to give the mean.
        /// </summary>
        double time_double_g = 0.0f;

        int video_count = 0;

        /// <summary>
        /// Filled by main_sub and folder_get, then walked by main_loop; nothing clears it, so each
        /// instance serves one run.
        /// </summary>
        System.Collections.ArrayList files_Arraylists = new System.Collections.ArrayList();


        public main_class(MainWindow main_window)
        {
            _main_window = main_window;
        }

        private string ffprobe_audio(string path)
        {
            string result_audio = "";

            try
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();

                //出力を読み取れるようにする
                p.StartInfo = new System.Diagnostics.ProcessStartInfo()
                {
                    FileName = "ffprobe.exe",

                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardInput = false,


                    CreateNoWindow = true,
                    Arguments = "-i " + "\"" + path + "\"" + " -select_streams a:0 -show_entries stream=bit_rate",

                };

                p.Start();

                // 標準出力の読み取り
                result_audio = p.StandardOutput.ReadToEnd();

                // Output is read to the end before waiting, so ffprobe cannot block on a full pipe
                // while this thread waits for it to exit.
                p.WaitForExit();

                p.Close();


            }
            catch (Exception e)
            {
                _main_window.Dispatcher.Invoke((del_mes)_main_window.textbox_add, "ffprobe.exeでエラー：" + e.Message, 2);
            }

            System.Console.WriteLine(result_audio);

            // Returns the digits of the last bit_rate= line printed for the first audio stream, or
            // an empty string when there is none or ffprobe failed.
            return regexp_class.reg_chu_kan(result_audio, "bit_rate=([0-9]+)");
        }

        private double ffprobe_video(string path)
        {
            double result_time = 0.0f;

            string result_videos = "";

            try
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();

                //出力を読み取れるようにする
                p.StartInfo = new System.Diagnostics.ProcessStartInfo()
                {
                    FileName = "ffprobe.exe",

                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardInput = false,


                    CreateNoWindow = true,
                    Arguments = "-i " + "\"" + path + "\"" + "  -show_entries format=duration -of default=noprint_wrappers=1:nokey=1",

                };

                // nokey=1 and noprint_wrappers=1 make ffprobe print only the duration number, such
                // as 125.480000, which is parsed below.
                p.Start();

                result_videos = p.StandardOutput.ReadToEnd();

                p.WaitForExit();

                p.Close();


            }
            catch (Exception e)
            {
                // ffprobe.exeが動かない時は知らせて、0秒として数えないように-1を返す
                _main_window.Dispatcher.Invoke((del_mes)_main_window.textbox_add, "ffprobe.exeでエラー：" + e.Message, 2);
                return -1;
            }

            System.Console.WriteLine("@@" + result_videos);


            // Empty or unparsable output, as for a file ffprobe cannot read, leaves 0, and command
            // still counts such a file.
            if (string.IsNullOrEmpty(result_videos) == false)
            {
                try
                {
                    // InvariantCulture keeps the dot separator working under any locale, and
                    // double.Parse accepts the trailing newline; Floor then turns 125.48 into 125.
                    result_time = double.Parse(result_videos, System.Globalization.CultureInfo.InvariantCulture);
                    result_time = Math.Floor(result_time);

                }
                catch (Exception e)
                {

                }
            }



            //更新された秒数
            return result_time;
        }


        private void command(string path)
        {
            string wk_reg = "";

            bool result = true;

            _main_window.Dispatcher.Invoke(new Action(() =>
            {
                // text_seiki is a UI control, so the regex is read and tested inside the
                // Dispatcher call. IgnoreCase applies to the whole path, and an empty pattern
                // matches every file.
                wk_reg = _main_window.text_seiki.Text;

                try
                {
                    result = System.Text.RegularExpressions.Regex.IsMatch(path, wk_reg, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
                catch (ArgumentException e)
                {
                    // 正規表現が誤っている時は知らせて、数えない
                    _main_window.textbox_add("正規表現でエラー：" + e.Message, 2);
                    result = false;
                }



            }));

            // 正規表現に合わないファイルは数えない
            if (result == false) { return; }

            double wktime = 0.0f;
            _main_window.Dispatcher.Invoke((del_mes)_main_window.textbox_add, path + "のビデオのビットレートを取得します。", 2);

            wktime = ffprobe_video(path);

            // ffprobe.exeが動かなかったファイルは数えない
            if (wktime < 0) { return; }

            // Only files that passed the regex and got a non-negative duration reach here,
            // including those whose duration came back as 0.
            video_count = video_count + 1;

            time_double_g = time_double_g + wktime;

            System.Console.WriteLine(time_double_g);


            return;
        }


        private void folder_get(string folder_path)
        {
            string[] filenames = new string[0];

            // 下のフォルダは一つずつ探して、読めないフォルダは知らせて飛ばす
            try
            {
                // TopDirectoryOnly plus the manual recursion below means an unreadable subfolder
                // is reported on its own instead of aborting the whole tree.
                filenames = System.IO.Directory.GetFiles(folder_path, "*", System.IO.SearchOption.TopDirectoryOnly);

                foreach (var sub_folder in System.IO.Directory.GetDirectories(folder_path))
                {
                    // Subfolders are walked before this folder's files are added, so with A\x.mp4
                    // and A\B\y.mp4 the list holds y.mp4 before x.mp4.
                    folder_get(sub_folder);
                }
            }
            catch (Exception e)
            {
                // If GetFiles failed, filenames stays empty and this folder adds nothing; if only
                // GetDirectories failed, this folder's files are still added.
                _main_window.Dispatcher.Invoke((del_mes)_main_window.textbox_add, folder_path + "を読めません：" + e.Message, 2);
            }

            foreach (var filename in filenames)
            {
                if (System.IO.File.Exists(filename))
                {
                    files_Arraylists.Add(filename);

                }


                // The check follows the Add, so after a stop each folder still adds one file.
                if (_main_window.stop_flag == false) { break; }

            }



            return;
        }


        private void main_loop(System.Collections.ArrayList files)
        {
            // The bar is set up only for two or more files: with 3 files Minimum is 0, Maximum is
            // 3, and Value steps 1, 2, 3.
            if (files.Count > 1)
            {
                _main_window.Dispatcher.Invoke(new Action(() =>
                {
                    _main_window.prog(0, 1);
                    _main_window.prog(files.Count, 2);
                }));

            }

            int count = 0;

            foreach (string wkfile in files)
            {
                // A stop is honoured between files, and main_sub still reports the totals gathered
                // so far.
                if (!_main_window.stop_flag) { return; }

                // count rises before command runs, so the bar shows the file now being probed
                // rather than the ones already finished.
                count = count + 1;

                if (files.Count > 1)
                {
                    _main_window.Dispatcher.Invoke(new Action(() =>
                    {
                        _main_window.prog(count, 3);

                    }));

                }

                command(wkfile);
            }



        }

        public void main_sub()
        {
            // stop_flag true means keep going; end_flag false makes Grid_Drop refuse new drops
            // until this run ends.
            _main_window.stop_flag = true;

            _main_window.end_flag = false;

            foreach (var filename in _main_window.strFileName)
            {
                // Returning here skips the report and leaves end_flag to Button_stop, which has
                // already set it true.
                if (!_main_window.stop_flag) { return; }

                // ファイルだった場合
                if ((System.IO.File.Exists(filename) == true))
                {
                    files_Arraylists.Add(filename);

                }

                // フォルダだった場合
                if ((System.IO.Directory.Exists(filename) == true))
                {
                    // A path that is neither an existing file nor an existing folder matches
                    // neither test and is dropped without a message.
                    folder_get(filename);
                }

                if (_main_window.stop_flag == false) { break; }

            }

            // A run that collected no files still reports zero totals below.
            if (files_Arraylists.Count > 0)
            {
                main_loop(files_Arraylists);
            
            }

            // 終了のフラグを立てる
            _main_window.end_flag = true;

            TimeSpan totalTime = TimeSpan.FromSeconds(time_double_g);

            // Testing video_count avoids dividing by zero; with no counted files the mean is 0.
            TimeSpan meanTime = TimeSpan.FromSeconds(video_count > 0 ? time_double_g / video_count : 0.0);


            _main_window.Dispatcher.Invoke((del_mes)_main_window.textbox_add, "終わりました。", 2);

            // Hours plus Days times 24 gives total hours because TimeSpan.Hours stops at 23: 90000
            // seconds is 1 day 1 hour, shown as 25時間 0分, and leftover seconds are not shown.
            _main_window.Dispatcher.Invoke((del_mes)_main_window.textbox_add, String.Format("動画&音声{0}本の合計: {1}時間 {2}分", video_count.ToString(), totalTime.Hours + totalTime.Days * 24, totalTime.Minutes), 2);


            _main_window.Dispatcher.Invoke(new Action(() =>
            {
                _main_window.label_status.Content = String.Format("動画&音声{0}本の合計: {1}時間 {2}分", video_count.ToString(), totalTime.Hours + totalTime.Days * 24, totalTime.Minutes);

            }));


            _main_window.Dispatcher.Invoke((del_mes)_main_window.textbox_add, String.Format("平均再生時間: {0}時間 {1}分", meanTime.Hours + meanTime.Days * 24, meanTime.Minutes), 2);

            return;
        }


        // 設定ファイルのチェックボックスを読み込む、bool型
        private bool config_bool_read(string keyword, MainWindow _main_window)
        {
            bool result_config_keyword = false;


            try
            {
                // A missing key makes GetValues return null and the index throw; the error goes to
                // the message box and the result stays false. Any value other than "1" also reads
                // as false.
                result_config_keyword = bool_to_text.to_bool(System.Configuration.ConfigurationManager.AppSettings.GetValues(keyword)[0]);

            }
            catch (Exception e)
            {
                _main_window.Dispatcher.Invoke((del_mes)_main_window.textbox_add, e.Message + e.StackTrace, 2);

            }

            return result_config_keyword;
        }


        // 設定ファイルのチェックボックスを読み込む、int型
        private int config_int_read(string keyword, MainWindow _main_window)
        {
            int result_config_keyword = 0;


            try
            {
                // A missing key or non-numeric value leaves 0 and is logged only to the console.
                result_config_keyword = int.Parse(System.Configuration.ConfigurationManager.AppSettings.GetValues(keyword)[0]);

            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message + e.StackTrace);

            }

            return result_config_keyword;
        }


        private string config_text_read(string keyword)
        {
            string result_config_keyword = "";

            try
            {
                System.Collections.Specialized.NameValueCollection config_text = System.Configuration.ConfigurationManager.AppSettings;

                string[] key_pass = null;

                key_pass = config_text.GetValues(keyword);


                // Takes the first value for the key; when the key is missing the exception is
                // reported and an empty string is returned.
                result_config_keyword = key_pass[0];

            }
            catch (Exception e)
            {
                _main_window.Dispatcher.Invoke((del_mes)_main_window.textbox_add, e.Message + e.StackTrace, 2);

            }

            return result_config_keyword;
        }



    }
}
