using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Versioning;
using System.Security;
using System.Text;
using System.IO;
using System.IO.MemoryMappedFiles;

/// <summary>
/// Windows API関数をクラスに定義したもの
/// </summary>
namespace Grand {
    public static class API {
        // 定数の定義
        public const int GW_CHILD = 5;
        public const int GW_HWNDNEXT = 2;
        public static readonly IntPtr HFILE_ERROR = new IntPtr(-1);
        public const int OF_READWRITE = 0x0002;
        public const int OF_SHARE_DENY_NONE = 0x0040;

        /// <summary>
        /// 指定したメッセージをメッセージ キューに記録し、送信したスレッドは他の
        /// スレッドによってメッセージが処理されるまで待機する(SendMessageA)
        /// </summary>
        /// <param name="hwnd">メッセージを受け取るウィンドウのハンドル</param>
        /// <param name="wMsg">送信するメッセージ</param>
        /// <param name="wParam">メッセージ固有の追加的情報</param>
        /// <param name="lParam">メッセージ固有の追加的情報</param>
        /// <returns>メッセージの結果</returns>
        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern IntPtr SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        /// <summary>
        /// 他スレッドで動作しているウィンドウにメッセージを送る(32bit)
        /// </summary>
        /// <param name="hWnd">メッセージを送信するウィンドウのハンドル</param>
        /// <param name="Msg">送信するメッセージ(定数WM_XXXX)</param>
        /// <param name="wParam">メッセージの最初のパラメータ</param>
        /// <param name="lParam">メッセージの2番目のパラメータ</param>
        [DllImport("user32.dll")]
        public static extern int PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// ウィンドウをフォアグラウンドに持ってくる
        /// </summary>
        /// <param name="hwnd">表示するウィンドウのハンドル</param>
        /// <returns>ウィンドウがフォアグラウンドになれたら1</returns>
        [DllImport("user32", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern long SetForegroundWindow(int hwnd);

        /// <summary>
        /// ウィンドウに関係付けられているウィンドウのハンドルを取得する
        /// </summary>
        /// <param name="hWnd">対象となるウィンドウのハンドル</param>
        /// <param name="wCmd">取得する関係(GW_XXXX)</param>
        /// <returns>指定した関係にあるウィンドウのハンドル</returns>
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindow(IntPtr hWnd, int wCmd);

        /// <summary>
        /// ウィンドウクラス名を取得する
        /// </summary>
        /// <param name="hWnd">クラス名を取得するウィンドウのハンドル</param>
        /// <param name="lpString">ウィンドウクラス名を受け取る文字列バッファ</param>
        /// <param name="nMaxCount">コピーする最大文字数</param>
        /// <returns>コピーされた文字数</returns>
        [DllImport("user32.dll")]
        static extern int GetClassNameW(IntPtr hWnd, [MarshalAs(UnmanagedType.LPWStr)]StringBuilder lpString, int nMaxCount);

        /// <summary>
        /// ウィンドウキャプションテキスト取得する
        /// </summary>
        /// <param name="hwnd">処理対象のウィンドウハンドル</param>
        /// <param name="lpString">取得したテキストを受け取る変数</param>
        /// <param name="nMaxCount">取得するテキストの限界バイト数</param>
        /// <returns>キャプションテキストのバイト数</returns>
        [DllImport("user32.dll", EntryPoint = "GetWindowText")]
        static extern int GetWindowTextW(IntPtr hwnd, StringBuilder lpString, int nMaxCount);

        /// <summary>
        /// ウィンドウキャプション書き換え
        /// </summary>
        /// <param name="hWnd">キャプション書き換えを行なうウィンドウのハンドル</param>
        /// <param name="lpString">設定するキャプションテキスト</param>
        /// <returns>書き換え成功すれば1</returns>
        [DllImport("user32.dll")]
        public static extern bool SetWindowText(IntPtr hWnd, string lpString);

        /// <summary>
        /// ウィンドウの表示位置とサイズを設定する
        /// </summary>
        /// <param name="hWnd">配置を変更するウィンドウのハンドル</param>
        /// <param name="hWndInsertAfter">配置順序できるウィンドウのハンドル</param>
        /// <param name="x">新しい左側位置</param>
        /// <param name="y">新しい上側位置</param>
        /// <param name="Width">新しい幅</param>
        /// <param name="Height">新しい高さ</param>
        /// <param name="flags">ウィンドウ配置のオプション</param>
        /// <returns>配置設定に成功すれば0以外の値</returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int Width, int Height, int flags);

        /// <summary>
        /// キーの状態を取得する
        /// </summary>
        /// <param name="vKey">キーのコード</param>
        /// <returns>最上位ビットが押下状態，最下位ビットが押下毎に変化するキーの状態</returns>
        [DllImport("user32")]
        public static extern short GetAsyncKeyState(int vKey);

        /// <summary>
        /// ファイルをオープンする
        /// </summary>
        /// <param name="lpPathName">ファイル名</param>
        /// <param name="iReadWrite">アクセスモード</param>
        /// <returns>関数が成功した時ファイルのハンドル</returns>
        [DllImport("kernel32.dll")]
        public static extern IntPtr _lopen(string lpPathName, int iReadWrite);

        /// <summary>
        /// オブジェクトのハンドルを閉じる
        /// </summary>
        /// <param name="hObject">オブジェクトのハンドル</param>
        /// <returns>関数が成功すれば0以外の値</returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// デバイスコンテキストを取得する
        /// </summary>
        /// <param name="hWnd">DCを取得するウィンドウのハンドル</param>
        /// <returns>取得したデバイスコンテキストのハンドル</returns>
        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        /// <summary>
        /// デバイスコンテキストを解放する
        /// </summary>
        /// <param name="hWnd">解放するデバイスコンテキストに関連付けられるウィンドウのハンドル</param>
        /// <param name="hDC">解放するDC</param>
        /// <returns>DCが解放されれば0以外の値</returns>
        [DllImport("user32.dll")]
        public static extern bool ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// 指定したウィンドウを作成したスレッドのＩＤを得る
        /// </summary>
        /// <param name="hWnd">ハンドル</param>
        /// <param name="lpdwProcessId">アドレス</param>
        /// <returns>成功すると0以外の値</returns>
        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);

        /// <summary>
        /// ハンドルが有効か否かを調べる
        /// </summary>
        /// <param name="hWnd">調べるウィンドウのハンドル</param>
        /// <returns>有効なウィンドウであればtrue</returns>
        [DllImport("user32.dll")]
        public static extern bool IsWindow(IntPtr hWnd);

        /// <summary>
        /// ファイル操作を行なう
        /// </summary>
        /// <param name="lpFileOp">操作内容の構造体</param>
        /// <returns>成功すれば0</returns>
        [DllImport("shell32.dll", EntryPoint = "SHFileOperation", CharSet=CharSet.Auto, SetLastError=true, ThrowOnUnmappableChar=true)]
        [SecurityCritical]
        static extern int SHFileOperation32(ref SHFILEOPSTRUCT lpFileOp);

        /// <summary>
        /// ウィンドウクラス名を取得する
        /// </summary>
        /// <param name="handle">ウィンドウのハンドル</param>
        /// <returns>ウィンドウクラス名</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetClassName(IntPtr handle) {
            StringBuilder sb = new StringBuilder(256);
            GetClassNameW(handle, sb, sb.Capacity);
            return sb.ToString();
        }

        /// <summary>
        /// ウィンドウキャプションテキスト取得する
        /// </summary>
        /// <param name="handle">処理対象のウィンドウハンドル</param>
        /// <returns>キャプションテキスト</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetWindowText(IntPtr handle) {
            StringBuilder sb = new StringBuilder(512);
            GetWindowTextW(handle, sb, sb.Capacity);
            return sb.ToString();
        }

        /// <summary>
        /// ファイルが占有されているか調べる
        /// </summary>
        /// <param name="filename">調べるファイル名</param>
        /// <returns>占有されていればTrue</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool FileOccupy(string filename) {
            IntPtr vHandle = _lopen(filename, OF_READWRITE | OF_SHARE_DENY_NONE);
            if (unchecked((int)vHandle.ToInt64()) == -1)
                return true;

            //ファイルを閉じる
            CloseHandle(vHandle);
            return false;
        }

        /// <summary>
        /// ファイルを削除する(ごみ箱に移動)
        /// </summary>
        /// <param name="directory">ファイルもしくはフォルダーのパス</param>
        /// <returns>成功すればtrue</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool DeleteFile(string directory) {
            API.SHFILEOPSTRUCT lpFileOp = new API.SHFILEOPSTRUCT();
            lpFileOp.fFlags = (ushort)(API.FO_FLAGS.FOF_ALLOWUNDO // ごみ箱に入れる
                | API.FO_FLAGS.FOF_NOCONFIRMATION // 問い合わせしない
                );
            lpFileOp.pFrom = directory + "\0"; // 削除したい対象のパスを指定
            lpFileOp.pTo = null;
            lpFileOp.wFunc = (uint)API.FO_Func.FO_DELETE; // 削除する指定

            return API.SHFileOperation32(ref lpFileOp) == 0;
        }

        /// <summary>
        /// ファイルをコピーする
        /// </summary>
        /// <param name="pTo">コピー先の名前指定するとコピーしながらファイル名を変更する</param>
        /// <param name="pFrom">元となるファイル名</param>
        /// <returns>成功すればTrue</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CopyFile(string pTo, string pFrom) {
            API.SHFILEOPSTRUCT lpFileOp = new API.SHFILEOPSTRUCT();
            lpFileOp.fFlags = (ushort)(API.FO_FLAGS.FOF_NOCONFIRMATION // 問い合わせしない
                | API.FO_FLAGS.FOF_NOCONFIRMMKDIR // フォルダー作成確認を行わない
                );
            lpFileOp.pFrom = pFrom + "\0"; // コピーしたい対象のフォルダーのパスを指定
            lpFileOp.pTo = pTo + "\0";
            lpFileOp.wFunc = (uint)API.FO_Func.FO_COPY; // コピーする指定

            return API.SHFileOperation32(ref lpFileOp) == 0;
        }

        /// <summary>
        /// ファイルを移動する
        /// </summary>
        /// <param name="pTo">移動先の名前指定すると移動しながらファイル名を変更する</param>
        /// <param name="pFrom">元となるファイル名</param>
        /// <returns>成功すればTrue</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool MoveFile(string pTo, string pFrom) {
            API.SHFILEOPSTRUCT lpFileOp = new API.SHFILEOPSTRUCT();
            lpFileOp.fFlags = (ushort)(API.FO_FLAGS.FOF_NOCONFIRMATION // 問い合わせしない
                | API.FO_FLAGS.FOF_NOCONFIRMMKDIR // フォルダー作成確認を行わない
                );
            lpFileOp.pFrom = pFrom + "\0"; // 移動したい対象のパスを指定
            lpFileOp.pTo = pTo + "\0";
            lpFileOp.wFunc = (uint)API.FO_Func.FO_MOVE; // 移動する指定

            return API.SHFileOperation32(ref lpFileOp) == 0;
        }

        /// <summary>
        /// ファイルの名前を変更する
        /// </summary>
        /// <param name="pTo">新しい名前</param>
        /// <param name="pFrom">元となるファイル名</param>
        /// <returns>成功すればTrue</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool ReNameFile(string pTo, string pFrom) {
            API.SHFILEOPSTRUCT lpFileOp = new API.SHFILEOPSTRUCT();
            lpFileOp.fFlags = (ushort)(API.FO_FLAGS.FOF_NOCONFIRMATION // 問い合わせしない
                );
            lpFileOp.pFrom = pFrom + "\0"; // 名前を変更したい対象のパスを指定
            lpFileOp.pTo = pTo + "\0";
            lpFileOp.wFunc = (uint)API.FO_Func.FO_RENAME; // 名前を変更する指定

            return API.SHFileOperation32(ref lpFileOp) == 0;
        }

        /// <summary>
        /// 図形送信する
        /// </summary>
        /// <param name="hwnd">送信先のウィンドウのハンドル</param>
        /// <param name="graph">送信するデータ</param>
        /// <param name="name">共有メモリの名前</param>
        /// <param name="msg">送信するメッセージ</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SendData(IntPtr hwnd, object graph, string name, int msg) {
            if (!API.IsWindow(hwnd))
                return;

            MemoryStream ms = new MemoryStream();				// ストリームを作成
            BinaryFormatter bf = new BinaryFormatter();				// フォーマットを指定
            bf.Serialize(ms, graph);						// バイナリにシリアライズ
            if (ms.Length == 0)
                return;

            using (MemoryMappedFile mmf = MemoryMappedFile.CreateNew(name, ms.Length)) {
                if (mmf != null) {
                    using (MemoryMappedViewStream ps = mmf.CreateViewStream()) {
                        if (ps != null) {
                            ms.WriteTo(ps);
                            if (API.IsWindow(hwnd))
                                API.SendMessage(hwnd, msg, 0, (int)ms.Length);	// ふぁいるめっせーじをそうしん
                        }
                    }
                }
            }
            ms.Dispose();
        }

        /// <summary>
        /// MemoryMappedFileからデータを取り出す
        /// </summary>
        /// <param name="name">共有メモリの名前</param>
        /// <param name="lParam">データのサイズ</param>
        /// <returns>取り出したデータ</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object ReceiveData(string name, IntPtr lParam) {
            int fileSize = lParam.ToInt32();
            if (fileSize == 0)
                return null;

            object graph = null;
            using (MemoryMappedFile mmf = MemoryMappedFile.CreateOrOpen(name, fileSize)) {
                if (mmf != null) {
                    using (MemoryMappedViewStream ps = mmf.CreateViewStream()) {
                        if (ps != null) {
                            // 図形をデシリアライズする
                            BinaryFormatter bf = new BinaryFormatter();
                            graph = bf.Deserialize(ps);
                        }
                    }
                }
            }
            return graph;
        }

        /// <summary>
        /// ファイル操作のフラグ
        /// </summary>
        [Flags]
        internal enum FO_FLAGS : ushort {
            FOF_NOCONFIRMATION = 0x0010,
            FOF_ALLOWUNDO = 0x0040,
            FOF_NOCONFIRMMKDIR = 0x0200,
        }

        /// <summary>
        /// ファイル操作の種類
        /// </summary>
        internal enum FO_Func : uint {
            FO_MOVE = 0x0001,
            FO_COPY = 0x0002,
            FO_DELETE = 0x0003,
            FO_RENAME = 0x0004,
        }

        /// <summary>
        /// SHFILEOPSTRUCT を表します
        /// Natural alignment matches the 64-bit shell; in a 32-bit process the fields after fFlags
        /// sit 2 bytes later than the shell reads them, harmless while the callers leave them zero.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal struct SHFILEOPSTRUCT {

            /// <summary>
            /// この構造体からハンドルを参照しているメッセージ ボックスやプログレス ダイアログなどの
            /// ユーザー インターフェイスを所有するウィンドウへのハンドル
            /// </summary>
            internal IntPtr hwnd;

            /// <summary>
            /// 実行する処理を FO_XXXXX 定数で指定します
            /// </summary>
            internal uint wFunc;

            /// <summary>
            /// コピーもしくは移動する対象のファイルまたはフォルダーの名前
            /// </summary>
            internal string pFrom;

            /// <summary>
            /// コピー先もしくは移動先またはファイルやフォルダーに付ける新しい名前
            /// </summary>
            internal string pTo;

            /// <summary>
            /// ファイル操作に影響を与えるフラグ
            /// </summary>
            internal ushort fFlags;
            internal bool fAnyOperationsAborted;
            internal IntPtr hNameMappings;

            /// <summary>
            /// プログレス ダイアログのタイトルとして表示するテキスト
            /// </summary>
            [MarshalAs(UnmanagedType.LPTStr)]
            internal string lpszProgressTitle;
        }
    }
}
